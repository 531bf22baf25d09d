using System;
using UnityEngine;

public class PlayerController : Controller
{
	public static PlayerController Instance { get; private set; }

	public event Action<Hit> OnHitBy;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	/// <summary>
	/// Takes a hit and tells every listener who dealt it.
	/// </summary>
	public void TakeHit(Hit a_hit)
	{
		if(OnHitBy != null)
		{
			OnHitBy(a_hit);
		}
	}
}
