/*
 * Deactivates its own GameObject in Awake, so anything carrying it is hidden.
 */
using UnityEngine;

public class XboxOnly : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive(false);
	}
}
