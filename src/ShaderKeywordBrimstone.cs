/*
 * On Play, turns one keyword on or off for every material in the model's named renderer groups
 * and, if enabled, assigns a fixed set of textures, a glow colour and a strength of 1 to named
 * material properties. All work happens at once, and IsActive always returns false, so a
 * controller treats it as finished straight away.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderKeywordBrimstone : ShaderProperty
{
    [SerializeField] private string m_keyword;
    [SerializeField] private bool m_enabled;
    [SerializeField] private string[] m_multiNodes;

    [SerializeField] private bool m_setMaterialProperties = false;
    [SerializeField] private Texture2D m_brimstoneCracksAlbedoHeight = null;
    [SerializeField] private Texture2D m_brimstoneCracksEmissionMask = null;
    [SerializeField] private Texture2D m_brimstoneCracksNormal = null;
    [SerializeField] private Texture2D m_brimstoneMetallicGloss = null;
    [SerializeField] private Texture2D m_brimstoneLavaFlow = null;
    /// <summary>
    /// The inspector shows this colour as an HDR colour with alpha and limited brightness.
    /// </summary>
    [SerializeField, ColorUsage(true, true, 0f, 8f, 0.125f, 3f)] private Color m_brimstoneGlowColor = Color.white;

    public override bool IsActive { get { return false; } }

    public override void Play(Model a_model)
    {
        List<Material> mats = GetTargetMats(a_model, m_multiNodes);

        foreach (var m in mats)
        {
            if (m_enabled)
            {
                m.EnableKeyword(m_keyword);
            }
            else
            {
                m.DisableKeyword(m_keyword);
            }

            // These properties stay on the materials after Play; turning the keyword off later
            // does not undo them.
            if (m_setMaterialProperties)
            {
                m.SetTexture("_BrimstoneCracksAlbedoHeight", m_brimstoneCracksAlbedoHeight);
                m.SetTexture("_BrimstoneCracksEmissionMask", m_brimstoneCracksEmissionMask);
                m.SetTexture("_BrimstoneCracksNormal", m_brimstoneCracksNormal);
                m.SetTexture("_BrimstoneMetallicGloss", m_brimstoneMetallicGloss);
                m.SetTexture("_BrimstoneLavaFlow", m_brimstoneLavaFlow);
                m.SetColor("_BrimstoneGlowColor", m_brimstoneGlowColor);
                m.SetFloat("_BrimstoneStrength", 1f);
            }
        }        
    }
}
