/*
 * Deactivates its own GameObject in Awake, so anything carrying it is hidden.
 */
using UnityEngine;

public class PS4Only : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive(false);
	}
}
