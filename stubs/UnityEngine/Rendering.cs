// Stand-in for the Unity engine, not Unity itself: shaders, materials and renderers as plain data, with
// only the members that the game, its example and its tests call. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Width and height are dropped in this stub, unlike Unity's Texture2D, which keeps them as
        /// its size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();
        private readonly HashSet<string> m_keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_properties = new Dictionary<string, object>(source.m_properties);
            m_keywords = new HashSet<string>(source.m_keywords);
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value) { m_properties[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetColor(string name, Color value) { m_properties[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetTexture(string name, Texture2D value) { m_properties[name] = value; }
        public Texture2D GetTexture(string name) { return Get<Texture2D>(name); }
        public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }

        private T Get<T>(string name) { return m_properties.TryGetValue(name, out object value) ? (T)value : default(T); }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { return m_floats.TryGetValue(name, out float value) ? value : 0f; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_floats.Clear();
            foreach (KeyValuePair<string, float> pair in other.m_floats) m_floats[pair.Key] = pair.Value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Once materials has been read, its cached copies stay even if sharedMaterials is
        /// reassigned, unlike Unity, where the renderer then uses the new shared materials.
        /// </summary>
        public Material[] sharedMaterials = new Material[0];
        private Material[] m_materials;
        private readonly MaterialPropertyBlock m_block = new MaterialPropertyBlock();

        /// <summary>This renderer's own copies of its shared materials, made on first read.</summary>
        public Material[] materials { get { return m_materials ?? (m_materials = sharedMaterials.Select(m => new Material(m)).ToArray()); } }
        public Material material { get { return materials[0]; } }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_block.CopyFrom(properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(m_block); }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public Bounds localBounds;
    }
}
