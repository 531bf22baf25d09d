/*
 * Animates one float material property on the materials of a model's named renderer groups,
 * mapping a curve onto the range from m_value.x to m_value.y. Play restarts it either once over
 * m_duration, with an exact final write of the end value, or in an endless loop. IsActive reports
 * whether a coroutine is running. Snap writes a single value at a chosen curve time, and Stop,
 * disabling or destroying halts any run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShaderFloatTween : ShaderProperty
{
    [SerializeField] private string m_variable;
    /// <summary>
    /// x is the value at curve 0 and y the value at curve 1.
    /// </summary>
    [SerializeField] private Vector2 m_value;
    [SerializeField] private float m_duration = 1f;
    [SerializeField] private AnimationCurve m_curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField] private bool m_loop;
    [SerializeField] private string[] m_multiNodes;

    private Coroutine m_process;

    public override bool IsActive { get { return (m_process != null); } }
    public Vector2 Value { get { return m_value; } set { m_value = value; } }

    private void OnDestroy()
    {
        CleanUp();
    }

    private void OnDisable()
    {
        CleanUp();
    }

    private void CleanUp()
    {
        if (m_process != null)
        {
            StopCoroutine(m_process);
            m_process = null;
        }
    }

    public override void Play(Model a_model)
    {
        CleanUp();
        // Materials are gathered once per Play, so renderers added later are not affected by that
        // run.
        List<Material> mats = GetTargetMats(a_model, m_multiNodes);

        if (m_loop)
        {
            m_process = StartCoroutine(ProcessLoop(mats));
        }
        else
        {
            m_process = StartCoroutine(Process(mats));
        }        
    }

    private IEnumerator ProcessLoop(List<Material> a_mats)
    {
        float time = Time.time;
        float val = 0f;
        while (true)
        {
            float t = (Time.time - time) / m_duration;
            // Example: with x 2, y 6 and duration 2, after 3 seconds t is 1.5, t % 1 is 0.5, the
            // default curve gives 0.5, and the value is 4.
            val = m_curve.Evaluate(t % 1f) * (m_value.y - m_value.x) + m_value.x;
            foreach (var m in a_mats)
                m.SetFloat(m_variable, val);
            yield return null;
        }
    }

    private IEnumerator Process(List<Material> a_mats)
    {
        float time = Time.time;
        float val = 0f;
        while ((Time.time - time) < m_duration)
        {
            float t = (Time.time - time) / m_duration;
            val = m_curve.Evaluate(t) * (m_value.y - m_value.x) + m_value.x;
            foreach (var m in a_mats)
                m.SetFloat(m_variable, val);
            yield return null;
        }
        // do last
        val = m_curve.Evaluate(1f) * (m_value.y - m_value.x) + m_value.x;
        foreach (var m in a_mats)
            m.SetFloat(m_variable, val);

        // Clearing the handle makes IsActive false, which controllers read as finished.
        m_process = null;
    }

    public override void Stop()
    {
        base.Stop();

        if (m_process != null)
        {
            StopCoroutine(m_process);
            m_process = null;
        }
    }

    /// <summary>
    /// a_time is a position on the curve, not seconds; any running tween is stopped first so it
    /// cannot overwrite the snapped value.
    /// </summary>
    public void Snap(Model a_model, float a_time)
    {
        CleanUp();
        float val = m_curve.Evaluate(a_time) * (m_value.y - m_value.x) + m_value.x;
        var mats = GetTargetMats(a_model, m_multiNodes);
        foreach (var m in mats)
            m.SetFloat(m_variable, val);
    }
}
