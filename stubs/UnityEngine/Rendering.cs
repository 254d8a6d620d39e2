// Stand-in for the Unity engine (UnityEngine): renderers, sprites, textures, materials, shaders, text meshes, GUI text
// and measuring, lights, particles, animator and gizmos. Nothing is drawn: these keep what scripts set and read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperRight, MiddleCenter, MiddleRight }
    public enum TextAlignment { Left, Center, Right }
    public enum FontStyle { Normal, Bold }

    public class Renderer : Component
    {
        Material mat;
        [System.NonSerialized] Renderer matOwner;
        public bool enabled = true;

        // As in Unity, a renderer's material is its own instance: one copied from a cloned renderer is copied again.
        public Material material
        {
            get
            {
                if (mat == null || matOwner != this)
                {
                    mat = mat == null ? new Material(Shader.Find("Diffuse")) : new Material(mat);
                    matOwner = this;
                }
                return mat;
            }
            set
            {
                mat = value;
                matOwner = this;
            }
        }

        // Extent in the object's own space; a MeshRenderer is taken as the unit quad primitive.
        internal virtual Bounds LocalBounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); }
        }

        // As in Unity, the renderer of an inactive object has empty bounds at the origin.
        public virtual Bounds bounds
        {
            get
            {
                if (!gameObject.activeInHierarchy) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds Local = LocalBounds;
                Bounds World = new Bounds(transform.TransformPoint(Local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 Corner = new Vector3((i & 1) == 0 ? Local.min.x : Local.max.x, (i & 2) == 0 ? Local.min.y : Local.max.y, (i & 4) == 0 ? Local.min.z : Local.max.z);
                    World.Encapsulate(transform.TransformPoint(Corner));
                }
                return World;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds
        {
            get { return sprite == null ? new Bounds(Vector3.zero, Vector3.zero) : sprite.bounds; }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public bool useWorldSpace = true;

        public void SetVertexCount(int Count)
        {
            System.Array.Resize(ref positions, Count);
        }

        // Unity ignores an index out of range (it only logs).
        public void SetPosition(int Index, Vector3 Position)
        {
            if (Index >= 0 && Index < positions.Length)
            {
                positions[Index] = Position;
            }
        }

        /// <summary>
        /// This stub drops the widths, whereas Unity keeps the start and end widths for drawing the
        /// line.
        /// </summary>
        public void SetWidth(float Start, float End)
        {
        }

        /// <summary>
        /// This stub drops the colours, whereas Unity keeps the start and end colours for drawing
        /// the line.
        /// </summary>
        public void SetColors(Color Start, Color End)
        {
        }

        public override Bounds bounds
        {
            get
            {
                if (positions.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds B = new Bounds(Point(0), Vector3.zero);
                for (int i = 1; i < positions.Length; i++)
                {
                    B.Encapsulate(Point(i));
                }
                return B;
            }
        }

        Vector3 Point(int Index)
        {
            return useWorldSpace ? positions[Index] : transform.TransformPoint(positions[Index]);
        }
    }

    public class Texture : Object
    {
        internal int Width, Height;
        public int width { get { return Width; } }
        public int height { get { return Height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int Width, int Height)
        {
            this.Width = Width;
            this.Height = Height;
        }
    }

    public class Sprite : Object
    {
        Vector3 size;

        internal Sprite(string Name, float Width, float Height)
        {
            name = Name;
            size = new Vector3(Width, Height, 0);
        }

        // Pivot at the centre, as Unity's default sprite import.
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, size); }
        }
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Here any name gives a shader, made on the first request and cached, whereas Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string Name)
        {
            Shader S;
            if (!shaders.TryGetValue(Name, out S))
            {
                S = new Shader();
                S.name = Name;
                shaders[Name] = S;
            }
            return S;
        }

        internal static void Clear()
        {
            shaders.Clear();
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;
        public Vector2 mainTextureOffset = Vector2.zero;

        public Material(Shader Shader)
        {
            name = Shader == null ? "Material" : Shader.name;
        }

        public Material(Material Source)
        {
            name = Source.name;
            mainTexture = Source.mainTexture;
            mainTextureOffset = Source.mainTextureOffset;
            colors = new Dictionary<string, Color>(Source.colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string Name, Color Value)
        {
            colors[Name] = Value;
        }

        public Color GetColor(string Name)
        {
            Color C;
            return colors.TryGetValue(Name, out C) ? C : Color.white;
        }

        /// <summary>
        /// This stub drops the value, whereas Unity stores the float property on the material.
        /// </summary>
        public void SetFloat(string Name, float Value)
        {
        }
    }

    public class Font : Object
    {
        internal Font(string Name)
        {
            name = Name;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public TextAnchor anchor = TextAnchor.UpperLeft;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public TextAlignment alignment = TextAlignment.Left;
        public Vector2 pixelOffset = Vector2.zero;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string Text)
        {
            text = Text;
        }
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;

        // A plain measure, no font metrics: width = characters of the longest line * fontSize * 0.5,
        // height = lines * fontSize * 1.2.
        public Vector2 CalcSize(GUIContent Content)
        {
            string[] Lines = (Content.text ?? "").Replace("\r", "").Split('\n');
            int Longest = 0;
            foreach (string L in Lines)
            {
                Longest = Mathf.Max(Longest, L.Length);
            }
            return new Vector2(Longest * fontSize * 0.5f, Lines.Length * fontSize * 1.2f);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
    }

    public class Animator : Behaviour
    {
    }

    // Gizmos are editor-only drawing: nothing to do outside the editor.
    public static class Gizmos
    {
        public static void DrawLine(Vector3 From, Vector3 To)
        {
        }
    }
}
