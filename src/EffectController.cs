using UnityEngine;

/// <summary>
/// Base of the components on an effect's prefab. EffectSet.Trigger hands each one its
/// EffectInstance through Init; the base has nothing to wait for.
/// </summary>
public abstract class EffectController : MonoBehaviour
{
    public enum EffectChannel
    {
        None,
        Visual,
        Audio
    }

    public virtual bool IsDone { get { return true; } }

    public virtual void Init(EffectInstance a_effectInstance,
        Effect.Attachment a_attachment,
        Model a_model,
        EffectContext? a_context)
    {
    }

    protected virtual void OnEnable() { }

    protected virtual void OnDisable() { }

    /// <summary>
    /// Moves the effect to timeline time a_time + a_dt, for a timeline scrubbed by hand.
    /// </summary>
    public virtual void PreSimulate(float a_time, float a_dt, bool a_playing, bool a_jump) { }

    public abstract EffectChannel Channel();
}
