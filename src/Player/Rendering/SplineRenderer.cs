/*
 * Draws a smooth curve through a list of points spread across several LineRenderers. Each interior
 * point is the control of a quadratic Bezier curve between the midpoints of its neighbours, and
 * each curve is sampled linesPerSegment times.
 */
using UnityEngine;

internal class SplineRenderer
{
    private LineRenderer[] _lineRenderers;
    private int _linesPerSegment;
    private float _thickness;
    private int _numRenderers;
    private Transform player;
    private int[] _segmentsPerRenderer;

    public SplineRenderer(LineRenderer[] lineRenderers, float thickness = 0.6f, int linesPerSegment = 5)
    {
        _thickness = thickness;
        _linesPerSegment = linesPerSegment;
        _lineRenderers = lineRenderers;
        _numRenderers = _lineRenderers.Length;
        _segmentsPerRenderer = new int[_numRenderers];
        for (int i = 0; i < _numRenderers; i++)
        {
            _lineRenderers[i].SetColors(Color.white, Color.white);
            _lineRenderers[i].SetWidth(_thickness, _thickness);
        }
        player = GameController.Player.transform;
    }

    public void Update(ref Vector3[] Vertices)
    {
        // Needs at least three vertices to draw anything. Example: six vertices, five lines per
        // segment and two renderers give 20 samples and 10 per renderer. Renderer 0 gets 10
        // vertices and renderer 1 gets 11; its extra first vertex repeats the point where renderer
        // 0 ends, so the lines join. The last renderer also takes the remainder, and
        // _segmentsPerRenderer holds running totals, here 10 and 21.
        int numSegments = _linesPerSegment * (Vertices.Length - 2);
        int linesPerRenderer = numSegments / _numRenderers;

        for (int i = 0; i < _numRenderers; i++)
        {
            LineRenderer lr = _lineRenderers[i];
            int numLines = linesPerRenderer + (i == 0 ? 0 : 1) + ((i == _numRenderers - 1) ? numSegments % _numRenderers : 0);
            lr.SetVertexCount(numLines);
            _segmentsPerRenderer[i] = numLines + ((i != 0) ? _segmentsPerRenderer[i - 1] : 0);
        }

        float segmentIncrement = 1.0f / _linesPerSegment;
        int absoluteSegment = 0;
        for (int i = 0; i < Vertices.Length - 2; i++)
        {
            Vector3 start = .5f * (Vertices[i] + Vertices[i + 1]);
            Vector3 control = Vertices[i + 1];
            Vector3 end = .5f * (Vertices[i + 1] + Vertices[i + 2]);

            // The last curve spreads its samples over linesPerSegment minus one steps, so its
            // final sample lands exactly on the end point. This needs linesPerSegment of at least
            // 2.
            if (i == Vertices.Length - 3)
                segmentIncrement = 1.0f / (_linesPerSegment - 1);

            for (int j = 0; j < _linesPerSegment; j++)
            {
                int segment = j + i * _linesPerSegment + absoluteSegment;
                float inc = j * segmentIncrement;

                int index = GetRendererIndex(segment);
                absoluteSegment = index;
                int nextIndex = GetRendererIndex(segment + 1);
                int relativeIndex = (j + i * _linesPerSegment) - index * linesPerRenderer;

                Vector3 vertex = (1 - inc)*(1 - inc)*start + 2*(1 - inc)*inc*control + inc*inc*end;
                // Every point sits half a unit in front of the player's z.
                vertex.z = player.position.z + 0.5f;

                // A sample at a renderer boundary is also written to slot 0 of the next renderer.
                if (index != nextIndex && nextIndex != -1)
                {
                    _lineRenderers[nextIndex].SetPosition(0, vertex);
                }

                _lineRenderers[index].SetPosition(relativeIndex + (index == 0 ? 0 : 1), vertex);
            }
        }
    }

    /// <summary>
    /// Returns the first renderer whose running total exceeds the sample index, or -1 past the end.
    /// </summary>
    private int GetRendererIndex(int segmentIndex)
    {
        for (int i = 0; i < _numRenderers; i++)
        {
            if (segmentIndex < _segmentsPerRenderer[i])
                return i;
        }
        return -1;
    }

}
