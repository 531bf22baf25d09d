/*
 * Tweens one float shader property on the attached renderer through a MaterialPropertyBlock, so
 * the shared material asset is not changed. LerpToValue waits an optional delay, then moves from
 * the current value to the target along m_lerpCurve, calls the callback and disables the
 * component. Writing Value applies the block at once.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ShaderPropertyTween : MonoBehaviour
{
    [SerializeField] private string m_shaderProperty;
    [SerializeField] private AnimationCurve m_lerpCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    [SerializeField] private float m_defaultValue;

    private MaterialPropertyBlock m_block;
    private Renderer m_renderer;
    private float m_startValue;
    private float m_currentValue;
    private System.Action m_callback;

    public float Value
    {
        get
        {
            return m_currentValue;
        }
        set
        {
            m_currentValue = value;
            m_block.SetFloat(m_shaderProperty, m_currentValue);
            m_renderer.SetPropertyBlock(m_block);
        }
    }

    private void Awake()
    {
        m_renderer = GetComponent<Renderer>();
        m_block = new MaterialPropertyBlock();
        // The default value is pushed to the renderer before any tween runs.
        Value = m_defaultValue;
    }

    public void LerpToValue(float a_value, float a_time, float a_delay, System.Action a_callback = null)
    {
        enabled = true;
        // A new call replaces the callback, so the callback of an interrupted tween is never
        // called.
        m_callback = a_callback;

        // Only an exact zero sum is instant; for example, a time of 0.5 with no delay goes through
        // the coroutine.
        if (a_time + a_delay == 0f)
        {
            StopAllCoroutines();
            Value = a_value;
            enabled = false;

            if (m_callback != null)
            {
                m_callback();
            }
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(ProcessLerpToValue(a_value, a_time, a_delay));
        }
    }

    private IEnumerator ProcessLerpToValue(float a_value, float a_time, float a_delay)
    {
        m_startValue = Value;
        float elapsedTime = 0f;

        //While the delay hasn't elapsed
        while (elapsedTime < a_delay)
        {
            //Count up
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0f;
        // Values written during this loop are clamped to the range 0 to 1.
        while (elapsedTime < a_time)
        {
            //Count up
            elapsedTime += Time.deltaTime;

            //Evaluate the time curve in order to have custom animations
            float time = m_lerpCurve.Evaluate(elapsedTime / a_time);

            //Animate the lerp value
            Value = Mathf.Clamp01(Mathf.Lerp(m_startValue, a_value, time));
            yield return null;
        }

        // With no duration, the loop above is skipped and the target is set once the delay has
        // passed.
        if (a_time <= 0f)
        {
            Value = a_value;
        }

        //Execute the callback
        if (m_callback != null)
        {
            m_callback();
        }
        enabled = false;
    }

    [ContextMenu("Test Show")]
    private void TestShow()
    {
        LerpToValue(1f, 2f, 0f, null);
    }

    [ContextMenu("Test Hide")]
    private void TestHide()
    {
        LerpToValue(0f, 2f, 0f, null);
    }
}
