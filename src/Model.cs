using UnityEngine;

/// <summary>
/// A character's model: named groups of renderers, and attach nodes found by name below it.
/// </summary>
public class Model : MonoBehaviour
{
    [System.Serializable]
    public class RendererGroup
    {
        public string name;
        public Renderer[] renderers;
    }

    [SerializeField] private RendererGroup[] m_rendererGroups = new RendererGroup[0];

    /// <summary>
    /// The renderers of the named group, none for an unknown name.
    /// </summary>
    public Renderer[] FindRendererGroupRenderers(string a_name)
    {
        foreach (var group in m_rendererGroups)
        {
            if (group.name == a_name)
                return group.renderers;
        }
        return new Renderer[0];
    }

    /// <summary>
    /// The transform of that name at or below the model, else the model's own transform.
    /// </summary>
    public Transform FindAttachNode(string a_name)
    {
        Transform node = ObjectUtils.FindChild(transform, a_name);
        return node != null ? node : transform;
    }
}
