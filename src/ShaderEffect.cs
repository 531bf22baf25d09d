/*
 * Drives one float shader parameter along a curve between normalised time 0 and 1 on each owner
 * material that uses the target shader, moving up or down as ApplyIncrease crosses zero. Init
 * finds the shader's index in the owner's list and sets the start state; the owner then calls
 * UpdateShaderValueTransition each frame with delta time. Whenever the transition state changes,
 * it triggers named effects, swaps shader keywords and adjusts a per-renderer visibility counter
 * that can switch renderers off and on. Owner must be assigned before Init, and Init before any
 * update.
 */
using UnityEngine;

[System.Serializable]
public class ShaderEffect
{
    [SerializeField] private Shader m_targetShader = null;
    [SerializeField] private string m_shaderParameter = null;
    [SerializeField] private bool m_applyEndTimeOnStart = false;
    [SerializeField] private float m_increaseTransitionDuration = 0f;
    [SerializeField] private float m_decreaseTransitionDuration = 0f;
    [SerializeField] private AnimationCurve m_shaderValueOverTimeCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
    [SerializeField] private string m_onIncreaseShaderKeyword = null;
    [SerializeField] private string m_onDecreaseShaderKeyword = null;
    [SerializeField] private string m_onIncreaseTimeEffect = null;
    [SerializeField] private string m_onDecreaseTimeEffect = null;
    /// <summary>
    /// Amounts added to each targeted renderer's Visible counter on arriving at time 0 or time 1,
    /// and taken away again when a transition leaves that end.
    /// </summary>
    [SerializeField] public int m_rendererVisibleAtMinTime = 0;
    [SerializeField] public int m_rendererVisibleAtMaxTime = 0;

    protected enum TransitionState
    {
        /// <summary>
        /// None means the time rests at one end and nothing is moving.
        /// </summary>
        None,
        Decreasing,
        Increasing
    }

    /// <summary>
    /// Per-renderer data held by the owner: its materials grouped by index into the owner's
    /// TargetShaders list, plus a visibility counter shared by every ShaderEffect of that owner.
    /// </summary>
    public class RendererInfo
    {
        private int m_visible;
        private BetterList<Material>[] m_targetedMaterialsByShader = null;

        public RendererInfo(Renderer a_renderer, int a_targetShaderCount)
        {
            Renderer = a_renderer;

            // One list per target shader, so an effect can pick its materials with its own shader
            // index.
            m_targetedMaterialsByShader = new BetterList<Material>[a_targetShaderCount];
            for (int i = 0; i < m_targetedMaterialsByShader.Length; i++)
                m_targetedMaterialsByShader[i] = new BetterList<Material>();
        }

        public Renderer Renderer { get; set; }
        public BetterList<Material>[] TargetedMaterialsByShader {
            get { return m_targetedMaterialsByShader; }
            set { m_targetedMaterialsByShader = value; }
        }

        public int Visible
        {
            get => this.m_visible;
            set
            {
                if (m_visible != value)
                {
                    var oldValue = m_visible;
                    m_visible = value;
                    // if either oldvalue or m_visible is negative but not both
                    // that is, we are crossing from positive to negative or negative to positive
                    if (oldValue < 0 ^ m_visible < 0)
                    {
                        // Example: going from 0 to -1 disables the renderer, -1 to -2 writes
                        // nothing, and -2 back to 0 enables it again.
                        Renderer.enabled = m_visible >= 0;
                    }
                }
            }
        }
    }

    private const float MIN_NORMALISED_TIME = 0.0f;
    private const float MAX_NORMALISED_TIME = 1.0f;

    private float m_normalisedTransitionTime;
    /// <summary>
    /// Stays -1 if the target shader is not in the owner's list; then no material, keyword,
    /// visibility or effect trigger is touched at all.
    /// </summary>
    private int m_shaderIndex = -1;

    private TransitionState m_prevUpdateTransitionState;
    private TransitionState m_currTransitionState;

    public IShaderEffectOwner Owner { get; set; }
    public Controller Controller { get; set; }
    public Model Model { get; set; }
    public int ApplyIncrease { get; private set; }

    protected int ShaderIndex { get { return m_shaderIndex; } }
    protected TransitionState PreviousUpdateTransitionState { get { return m_prevUpdateTransitionState; } }
    protected TransitionState CurrentTransitionState { get { return m_currTransitionState; } }

    public void Init()
    {
        // Identity comparison, and the first matching entry wins.
        for (int i = 0; i < Owner.TargetShaders.Count; i++)
        {
            if (object.ReferenceEquals(m_targetShader, Owner.TargetShaders[i]))
            {
                m_shaderIndex = i;
                break;
            }
        }

        // set start
        ApplyIncrease = 0;
        m_normalisedTransitionTime = MIN_NORMALISED_TIME;
        // Starting in a moving state lets Init's zero-step update write the curve value; that
        // update finds the time already at its end and settles on None, and since the previous
        // state is also None, no effect, keyword or visibility change happens at start.
        m_currTransitionState = TransitionState.Decreasing;
        if (m_applyEndTimeOnStart)
        {
            // Starting the counter at 1 means a single -1 from ApplyIncreaseDelta turns the effect
            // back toward time 0.
            ApplyIncrease = 1;
            m_normalisedTransitionTime = MAX_NORMALISED_TIME;
            m_currTransitionState = TransitionState.Increasing;
        }

        // set the shader initial value
        UpdateShaderValueTransition(0f);
    }

    public virtual void UpdateShaderValueTransition(float a_deltaTime)
    {
        if (m_currTransitionState != TransitionState.None)
        {
            float dir = a_deltaTime;
            // Example: with an increase duration of 0.5 and a delta of 0.1, the time rises by 0.2
            // per frame and reaches 1 in five frames.
            float dur = m_increaseTransitionDuration;
            if (m_currTransitionState == TransitionState.Decreasing)
            {
                dir = -a_deltaTime;
                dur = m_decreaseTransitionDuration;
            }
            // With a zero duration, a nonzero step becomes infinite and Clamp01 turns it into an
            // instant jump to the end, while a zero step stays put.
            m_normalisedTransitionTime = Mathf.Clamp01(m_normalisedTransitionTime + (dir != 0f ? dir / dur : 0f));

            float shaderValue = m_shaderValueOverTimeCurve.Evaluate(m_normalisedTransitionTime);
            if (m_shaderIndex >= 0)
            {
                foreach (var item in Owner.TargetRenderers)
                {
                    foreach (var m in item.TargetedMaterialsByShader[m_shaderIndex])
                        m.SetFloat(m_shaderParameter, shaderValue);
                }
            }
            // Exact equality holds here because Clamp01 returns exactly 0 or 1 at its limits.
            if (m_currTransitionState == TransitionState.Increasing)
            {
                if (m_normalisedTransitionTime == MAX_NORMALISED_TIME)
                    m_currTransitionState = TransitionState.None;
            }
            else if (m_normalisedTransitionTime == MIN_NORMALISED_TIME)
            {
                m_currTransitionState = TransitionState.None;
            }
        }

        // Note ~ apply the shader keyword at the end when the transition has started so we can see the transition
        if (m_shaderIndex >= 0 && m_currTransitionState != m_prevUpdateTransitionState)
        {
            // Effects are triggered only when both Controller and Model are set.
            EffectSet effectSet = (Controller != null && Model != null) ? Controller.EffectSet : null;
            string effectName;
            if (!object.ReferenceEquals(effectSet, null))
            {
                // Any change to a state other than Increasing, including arriving at None, uses
                // the decrease effect name.
                effectName = CurrentTransitionState == TransitionState.Increasing ? m_onIncreaseTimeEffect : m_onDecreaseTimeEffect;
                effectSet.Trigger(effectName, Model, null, EffectController.EffectChannel.None);
            }

            // Leaving an end subtracts that end's count, and arriving adds the reached end's
            // count. Example with min -1 and max 0: leaving min adds 1, reaching max adds 0,
            // leaving max adds 0 and reaching min adds -1, so a round trip nets zero.
            int visibleDelta = 0;
            // A direction reversal mid-transition only swaps keywords; visibility changes only
            // when an end is left or reached.
            if (m_prevUpdateTransitionState != TransitionState.None)
            {
                string prevKeyword = m_prevUpdateTransitionState == TransitionState.Increasing ? m_onIncreaseShaderKeyword : m_onDecreaseShaderKeyword;
                foreach (var item in Owner.TargetRenderers)
                {
                    foreach (var m in item.TargetedMaterialsByShader[m_shaderIndex])
                        m.DisableKeyword(prevKeyword);
                }
            }
            else
            {
                // Coming from rest, the new direction tells which end was left: increasing means
                // the time was at 0.
                if (m_currTransitionState == TransitionState.Increasing)
                {
                    visibleDelta -= m_rendererVisibleAtMinTime;
                }
                else
                {
                    visibleDelta -= m_rendererVisibleAtMaxTime;
                }
            }

            if (m_currTransitionState != TransitionState.None)
            {
                string keyword = m_currTransitionState == TransitionState.Increasing ? m_onIncreaseShaderKeyword : m_onDecreaseShaderKeyword;
                foreach (var item in Owner.TargetRenderers)
                {
                    foreach (var m in item.TargetedMaterialsByShader[m_shaderIndex])
                        m.EnableKeyword(keyword);
                }
            }
            else
            {
                // On arriving at rest, the previous direction tells which end was reached.
                if (m_prevUpdateTransitionState == TransitionState.Increasing)
                {
                    visibleDelta += m_rendererVisibleAtMaxTime;
                }
                else
                {
                    visibleDelta += m_rendererVisibleAtMinTime;
                }
            }

            if (visibleDelta != 0)
            {
                foreach (var item in Owner.TargetRenderers)
                {
                    // Only renderers that hold materials with this effect's shader take part.
                    if (item.TargetedMaterialsByShader[m_shaderIndex].size > 0)
                        item.Visible += visibleDelta;
                }
            }
        }
        // Remembered so the next call can detect a state change.
        m_prevUpdateTransitionState = m_currTransitionState;
    }

    /// <summary>
    /// ApplyIncrease is a counter, and the direction changes only when it crosses between above
    /// zero and zero or below. Example: 0 plus 1 starts increasing, 1 plus 1 changes nothing, 2
    /// minus 1 changes nothing, 1 minus 1 starts decreasing.
    /// </summary>
    public void ApplyIncreaseDelta(int a_delta)
    {
        int oldValue = ApplyIncrease;
        ApplyIncrease += a_delta;
        if ((oldValue > 0) != (ApplyIncrease > 0))
        {
            m_currTransitionState = ApplyIncrease <= 0 ? TransitionState.Decreasing : TransitionState.Increasing;
        }
    }
}
