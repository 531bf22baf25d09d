/*
 * Component that only holds a TextAsset reference assigned in the inspector.
 */
using UnityEngine;

public class ConsoleServices : MonoBehaviour 
{
	public TextAsset m_eventManifest;
}
