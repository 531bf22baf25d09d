/*
 * Effect controller that plays its ShaderProperty with the effect's model on Init and reports done
 * only when that property is not active and the base controller is done. Stop passes straight
 * through to the property.
 */
using UnityEngine;

public class ShaderPropertyTweenController : EffectController
{
    [SerializeField] private ShaderProperty m_propertyTween;

    /// <summary>
    /// A controller with no property counts as finished as far as this check goes.
    /// </summary>
    public override bool IsDone { get { return (m_propertyTween == null || !m_propertyTween.IsActive) && base.IsDone; } }

    public override void Init(EffectInstance a_effectInstance,
                              Effect.Attachment a_attachment,
                              Model a_model,
                              EffectContext? a_context)
    {
        base.Init(a_effectInstance, a_attachment, a_model, a_context);
        if (m_propertyTween == null) return;
        m_propertyTween.Play(a_model);
    }

    public override EffectChannel Channel()
    {
        return EffectChannel.Visual;
    }

    public void Stop()
    {
        if (m_propertyTween == null) return;
        m_propertyTween.Stop();
    }
}
