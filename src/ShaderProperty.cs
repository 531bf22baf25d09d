/*
 * Base component for effects that change material state on a model. Play and Stop do nothing until
 * overridden, IsActive reports ongoing work, and GetTargetMats collects materials from the model's
 * named renderer groups.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderProperty : MonoBehaviour
{
    public virtual bool IsActive { get { return false; } }

    public virtual void Play(Model a_model) { }

    public static List<Material> GetTargetMats(Model a_model, string[] a_multiNodes)
    {
        // Get all required renderers
        List<Renderer> allRenderers = new List<Renderer>();
        // A renderer found under several node names is added once per name, so its materials
        // appear more than once.
        foreach (var node in a_multiNodes)
            allRenderers.AddRange(a_model.FindRendererGroupRenderers(node));

        // Get all affected materials
        List<Material> mats = new List<Material>();
        foreach (var r in allRenderers)
            mats.AddRange(r.materials);

        return mats;
    }

    public virtual void Stop() { }
}
