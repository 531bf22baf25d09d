/*
 * Plays crowd reaction effects on every listed Model through one EffectSet, initialised in Awake.
 * It waits for the PlayerController instance before hooking its hit event, and listens to
 * destroyable deaths only while enabled. A player hit from an AI source triggers the positive
 * reaction. An AI-controlled destroyable dying triggers the negative reaction unless its team is
 * Player, which triggers the positive one.
 */
using UnityEngine;
using System.Collections;

public class SpectatorCrowdAudio : MonoBehaviour 
{
	[SerializeField]
	private Model[] m_models;

	[SerializeField]
	private EffectSet m_effectSet;

	[SerializeField]
	private string m_positiveReactEffect = "positive_react";

	[SerializeField]
	private string m_negativeReactEffect = "negative_react";

	void Awake() 
	{
		m_effectSet.Init();
	}
	
	IEnumerator Start() 
	{
		while(!PlayerController.Instance)
		{
			yield return null;
		}

		PlayerController.Instance.OnHitBy += OnPlayerHitBy;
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

	void React(string reactEffect)
	{
		foreach(Model model in m_models)
		{
			m_effectSet.Trigger(reactEffect, model);
		}
	}

	void OnPlayerHitBy(Hit hit)
	{
		if(hit.Source != null && hit.Source.AIController != null)
		{
			React(m_positiveReactEffect);
		}
	}

	void OnDestroyableDestroyed(Destroyable destroyable, ICombatEffectContainer container)
	{
		AIController aiController = destroyable.GetComponent<AIController>();

		if(aiController != null)
		{
			Targetable targetable = aiController.Targetable;

			// A destroyable with an AIController but no Targetable triggers no reaction at all.
			if(targetable != null)
			{
				TeamType targetTeam = targetable.Team;
				if(targetTeam != TeamType.Player)
				{
					React(m_negativeReactEffect);
				}
				else
				{
					React(m_positiveReactEffect);
				}
			}
		}
	}
}
