using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a ShaderEffect reads from its owner: the target shader list and the renderers whose
/// materials are grouped by index in it.
/// </summary>
public interface IShaderEffectOwner
{
    List<Shader> TargetShaders { get; }
    List<ShaderEffect.RendererInfo> TargetRenderers { get; }
}
