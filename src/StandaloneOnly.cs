/*
 * Awake does nothing, so this component leaves its GameObject active.
 */
using UnityEngine;

public class StandaloneOnly : MonoBehaviour
{
	void Awake()
	{
	}
}
