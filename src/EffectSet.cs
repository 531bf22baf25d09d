using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effects by name. Trigger spawns the named effect's prefabs at a model's attach nodes and starts
/// their controllers.
/// </summary>
public class EffectSet : ScriptableObject
{
    [SerializeField] private Effect[] m_effects = new Effect[0];

    private Dictionary<string, Effect> m_effectsByName = new Dictionary<string, Effect>();

    public void Init()
    {
        m_effectsByName.Clear();
        foreach (var effect in m_effects)
            m_effectsByName[effect.name] = effect;
    }

    /// <summary>
    /// A channel other than None starts only the controllers on that channel. An unknown or null
    /// name spawns nothing and gives null.
    /// </summary>
    public EffectInstance Trigger(string a_name,
        Model a_model,
        EffectContext? a_context = null,
        EffectController.EffectChannel a_channel = EffectController.EffectChannel.None)
    {
        Effect effect;
        if (a_name == null || !m_effectsByName.TryGetValue(a_name, out effect))
            return null;

        var effectInstance = new EffectInstance();
        foreach (var attachment in effect.attachments)
        {
            // The prefab is kept inactive, as an asset is, so the copy wakes once it is in place.
            GameObject spawned = Instantiate(attachment.prefab, a_model.FindAttachNode(attachment.attachNode));
            spawned.SetActive(true);
            foreach (var controller in spawned.GetComponentsInChildren<EffectController>())
            {
                if (a_channel != EffectController.EffectChannel.None && controller.Channel() != a_channel)
                    continue;
                effectInstance.Controllers.Add(controller);
                controller.Init(effectInstance, attachment, a_model, a_context);
            }
        }
        return effectInstance;
    }
}
