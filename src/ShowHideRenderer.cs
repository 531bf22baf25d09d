/*
 * On Play, ignores the model it is given and instead uses the first active child of this object's
 * parent that has a Model, which can be this object itself. For each configured attach node, it
 * enables or disables the MeshRenderer and SkinnedMeshRenderer on that node's transform. The
 * change is immediate, and IsActive always returns false.
 */
using UnityEngine;

public class ShowHideRenderer : ShaderProperty
{
    [System.Serializable]
    public class AttachActive
    {
        public string attachNode;
        public bool active;
    }

    [SerializeField] private AttachActive[] m_nodes;

    public override bool IsActive { get { return false; } }

    public override void Play(Model a_model)
    {
        // Find parent model
        Model mod = null;
        // Without a parent there is nothing to search, and Play does nothing.
        if (transform.parent != null)
        {
            Transform parentTrans = transform.parent;
            int len = parentTrans.childCount;
            for (int i = 0; i < len; i++)
            {
                var childTrans = parentTrans.GetChild(i);
                // Inactive siblings are skipped, and siblings are checked in hierarchy order.
                if (childTrans.gameObject.activeInHierarchy)
                {
                    var childMod = childTrans.GetComponent<Model>();
                    if (childMod != null)
                    {
                        mod = childMod;
                        break;
                    }
                }
            }
        }

        if (mod == null) return;

        for (int i = 0; i < m_nodes.Length; i++)
        {
            var node = m_nodes[i];
            if (!string.IsNullOrEmpty(node.attachNode))
            {
                var nodeTrans = mod.FindAttachNode(node.attachNode);
                // A result equal to the model's own transform is skipped, so the model root's
                // renderers are never toggled here.
                if (nodeTrans != mod.transform)
                {
                    var mr = nodeTrans.GetComponent<MeshRenderer>();
                    if (mr != null)
                    {
                        mr.enabled = node.active;
                    }

                    var smr = nodeTrans.GetComponent<SkinnedMeshRenderer>();
                    if (smr != null)
                    {
                        smr.enabled = node.active;
                    }
                }
            }
        }
    }
}
