/*
 * Gathers the renderers on this object and its descendants, groups each renderer's materials by
 * which entry of m_targetableShaders they use, and then sets itself as owner of every ShaderEffect
 * and initialises it. Each frame it advances every effect by delta time, and ApplyIncreaseDelta
 * passes one delta to all of them, so the effects share the renderer list and its visibility
 * counters.
 */
using System.Collections.Generic;
using UnityEngine;
using static ShaderEffect;

public class ShaderEffectController : MonoBehaviour, IShaderEffectOwner
{
    [SerializeField]
    private List<Shader> m_targetableShaders = new List<Shader>();
    [SerializeField]
    private List<ShaderEffect> m_shaderEffects = new List<ShaderEffect>();

    private List<RendererInfo> m_rendererInfo = new List<RendererInfo>();

    private void Awake()
    {
        var renderers = GetComponents<Renderer>();
        foreach(var r in renderers)
            m_rendererInfo.Add(new RendererInfo(r, m_targetableShaders.Count));

        var childRenderers = transform.GetChildrenRecursive<Renderer>();
        foreach (var r in childRenderers)
            m_rendererInfo.Add(new RendererInfo(r, m_targetableShaders.Count));

        foreach (var ri in m_rendererInfo)
        {
            // Reading Renderer.materials gives the renderer its own material instances, so the
            // shader values set later reach only these renderers.
            foreach (var m in ri.Renderer.materials)
            {
                for (int i = 0; i < m_targetableShaders.Count; i++)
                {
                    // Shaders are matched by identity, and a material lands in the list of every
                    // index whose shader it uses.
                    if (object.ReferenceEquals(m.shader, m_targetableShaders[i]))
                        ri.TargetedMaterialsByShader[i].Add(m);
                }
            }
        }

        // Effects are initialised only after the renderer info is complete, because Init writes to
        // those materials; Controller and Model are not assigned here.
        foreach(var se in m_shaderEffects)
        {
            se.Owner = this;
            se.Init();
        }
    }

    private void Update()
    {
        foreach (var se in m_shaderEffects)
            se.UpdateShaderValueTransition(Time.deltaTime);
    }

    public void ApplyIncreaseDelta(int a_delta)
    {
        foreach (var se in m_shaderEffects)
            se.ApplyIncreaseDelta(a_delta);
    }

    public List<Shader> TargetShaders { get { return m_targetableShaders; } }
    public List<RendererInfo> TargetRenderers { get { return m_rendererInfo; } }
}
