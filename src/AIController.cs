/*
 * A Controller whose Targetable is looked up on its object at every access.
 */
using UnityEngine;

public class AIController : Controller
{
	public Targetable Targetable
	{
		get { return GetComponent<Targetable>(); }
	}
}
