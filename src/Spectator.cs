/*
 * Drives a spectator's taunt animation. Once a PlayerController instance exists, it schedules a
 * taunt after a random delay within m_tauntTime, and each taunt schedules the next. When the
 * player is hit from an AI source, or any destroyable with an AIController is destroyed, React
 * reschedules the taunt to fire sooner, within m_reactionTime. Both schedulers call CancelInvoke
 * first, so at most one pending Taunt invoke exists.
 */
using UnityEngine;
using System.Collections;

public class Spectator : MonoBehaviour 
{
	[SerializeField]
	private Animator m_animator;

	[SerializeField]
	private Vector2 m_tauntTime = new Vector2(6.0f, 10.0f);

	[SerializeField]
	private Vector2 m_reactionTime = new Vector2(0.0f, 0.5f);

	private float m_nextTauntTime;
	
	/// <summary>
	/// Hashed once and shared by every spectator, so SetTrigger skips a string lookup.
	/// </summary>
	private static int m_tauntId = Animator.StringToHash("Taunt");

	IEnumerator Start() 
	{
		// Polls once per frame; the hit subscription and the first taunt both wait for the player
		// to exist.
		while(!PlayerController.Instance)
		{
			yield return null;
		}

		PlayerController.Instance.OnHitBy += OnPlayerHitBy;

		WaitForNextTaunt();
	}

	void OnDestroy()
	{
		if(PlayerController.Instance)
		{
			PlayerController.Instance.OnHitBy -= OnPlayerHitBy;
		}
	}

	void OnEnable()
	{
		Destroyable.OnDestroyableDestroyed += OnDestroyableDestroyed;
	}

	void OnDisable()
	{
		Destroyable.OnDestroyableDestroyed -= OnDestroyableDestroyed;
	}

	void Taunt()
	{
		m_animator.SetTrigger(m_tauntId);

		WaitForNextTaunt();
	}

	void WaitForNextTaunt()
	{
		float waitTime = Random.Range(m_tauntTime.x, m_tauntTime.y);
		CancelInvoke();
		Invoke("Taunt", waitTime);
	}

	void React()
	{
		float waitTime = Random.Range(m_reactionTime.x, m_reactionTime.y);
		CancelInvoke();
		Invoke("Taunt", waitTime);		
	}

	void OnPlayerHitBy(Hit hit)
	{
		if(hit.Source != null && hit.Source.AIController != null)
		{
			React();
		}
	}

	void OnDestroyableDestroyed(Destroyable destroyable, ICombatEffectContainer container)
	{
		AIController aiController = destroyable.GetComponent<AIController>();

		if(aiController != null)
		{
			React();
		}
	}
}
