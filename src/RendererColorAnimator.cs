/*
 * On each enable, a coroutine samples every configured gradient over m_animationTime seconds and
 * writes the colour to its named material property each frame, then writes the gradient end one
 * last time. Disabling stops the coroutine. SetGradient swaps the gradient for matching property
 * names, and a running animation picks up the change on its next frame because the loop reads the
 * array on every pass.
 */
using System.Collections;
using UnityEngine;

public class RendererColorAnimator : MonoBehaviour
{
    [SerializeField] private Renderer m_renderer = null;
    [SerializeField] private MaterialColorAnimation[] m_colorAnimations = null;
    [SerializeField] private float m_animationTime = 1f;

    public float AnimationTime { get { return m_animationTime; } }

    private void OnEnable()
    {
        if (m_renderer == null || m_colorAnimations.Length == 0)
        {
            return;
        }
        // Each enable restarts the animation from elapsed time zero rather than resuming.
        StopAllCoroutines();
        StartCoroutine(AnimateColors());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetGradient(string a_property, Gradient a_gradient)
    {
        for (int i = 0; i < m_colorAnimations.Length; i++)
        {
            // Every entry whose name matches is updated, not just the first one.
            if (m_colorAnimations[i].PropertyName == a_property)
            {
                m_colorAnimations[i].Gradient = a_gradient;
            }
        }
    }

    private IEnumerator AnimateColors()
    {
        float elapsedTime = 0f;
        bool last = false;
        while (!last)
        {
            // The first sample at or past the duration writes the gradient end and is the last.
            last = elapsedTime >= m_animationTime;
            // Example: with m_animationTime 2 and 1 second elapsed, alpha is 0.5 and each gradient
            // is sampled at its midpoint.
            float alpha = Mathf.Clamp01(elapsedTime / m_animationTime);
            for (int i = 0; i < m_colorAnimations.Length; i++)
            {
                // Renderer.material gives this renderer its own material instance, so other
                // renderers sharing the material are not recoloured.
                m_renderer.material.SetColor(m_colorAnimations[i].PropertyName, m_colorAnimations[i].Gradient.Evaluate(alpha));
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

}
