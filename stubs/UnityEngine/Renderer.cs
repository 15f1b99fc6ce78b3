// Stand-in for the Unity engine's rendering objects (UnityEngine.Renderer, MeshRenderer, SpriteRenderer,
// Material, Shader, Texture, Texture2D, Sprite). Nothing is drawn: renderers, materials and sprites keep
// what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material materialValue;
        bool ownMaterial;

        // Size of the drawn content in local units; other stand-ins set it (zero: nothing drawn).
        internal Vector3 boundsSize;

        public bool enabled { get; set; } = true;

        // Always false: nothing is drawn, so no camera sees the renderer.
        public bool isVisible
        {
            get { return false; }
        }

        // World box around the transform's position, boundsSize scaled by the transform.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.Scale(boundsSize, transform.lossyScale)); }
        }

        public Material sharedMaterial
        {
            get { return materialValue; }
            set
            {
                materialValue = value;
                ownMaterial = false;
            }
        }

        // The renderer's own copy of its shared material, made on first use.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    materialValue = materialValue == null ? new Material() : new Material(materialValue);
                    ownMaterial = true;
                }
                return materialValue;
            }
            set
            {
                materialValue = value;
                ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Material : Object
    {
        readonly List<string> propertyNames = new List<string>();
        readonly List<object> propertyValues = new List<object>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            propertyNames.AddRange(source.propertyNames);
            propertyValues.AddRange(source.propertyValues);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        void Set(string property, object value)
        {
            int i = propertyNames.IndexOf(property);
            if (i < 0)
            {
                propertyNames.Add(property);
                propertyValues.Add(value);
            }
            else
                propertyValues[i] = value;
        }

        T Get<T>(string property, T otherwise)
        {
            int i = propertyNames.IndexOf(property);
            return i >= 0 && propertyValues[i] is T value ? value : otherwise;
        }

        public void SetColor(string propertyName, Color color)
        {
            Set(propertyName, color);
        }

        // White until set, as a shader's default colour.
        public Color GetColor(string propertyName)
        {
            return Get(propertyName, Color.white);
        }

        public void SetFloat(string propertyName, float value)
        {
            Set(propertyName, value);
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // One shader object per name.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader) || !shader)
                shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return new Sprite { texture = texture };
        }
    }

    public enum SpriteMeshType
    {
        Tight
    }
}
