/*
 * Wraps a LineRenderer together with seven ElasticVector points, where indices 3 and 4 use the
 * larger constant, a point count of six and a fixed length limit of 30.
 */
using UnityEngine;

class HandRenderer
{
    private readonly LineRenderer _lineRenderer;
    private const float MAX_MAGNITUDE = 30f;
    private int _numPoints;
    public HandRenderer(LineRenderer renderer)
    {
        _numPoints = 6;
        const float puller = 12;
        _lineRenderer = renderer;
        _vertices = new[]
        {
            new ElasticVector(5),
            new ElasticVector(5),
            new ElasticVector(5),
            new ElasticVector(puller),
            new ElasticVector(puller),
            new ElasticVector(5),
            new ElasticVector(5)
        };
    }

    private readonly ElasticVector[] _vertices;
}
