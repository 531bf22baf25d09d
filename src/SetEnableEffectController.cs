/*
 * After Init, waits m_time seconds and then sets the parent GameObject's active state to
 * m_enabled. IsDone stays false until that has happened and the base controller also reports done;
 * disabling or destroying cancels the pending call.
 */
using UnityEngine;

public class SetEnableEffectController : EffectController
{
    [SerializeField] private bool m_enabled = false;
    [SerializeField] private float m_time;

    private bool m_isDone = false;

    public override bool IsDone { get { return m_isDone && base.IsDone; } }

    public override void Init(EffectInstance a_effectInstance,
        Effect.Attachment a_attachment,
        Model a_model,
        EffectContext? a_context)
    {
        base.Init(a_effectInstance, a_attachment, a_model, a_context);
        m_isDone = false;
        // The call is found by its method name as a string, so renaming SetEnabled breaks both
        // this line and CancelInvoke without a compile error.
        Invoke("SetEnabled", m_time);
    }

    private void OnDestroy()
    {
        CleanUp();
    }

    protected override void OnDisable()
    {
        CleanUp();
        base.OnDisable();
    }

    private void CleanUp()
    {
        CancelInvoke("SetEnabled");
    }

    private void SetEnabled()
    {
        m_isDone = true;
        // Acts on the parent object, not on this one.
        transform.parent.gameObject.SetActive(m_enabled);
    }

    public override EffectChannel Channel()
    {
        return EffectChannel.Visual;
    }
}
