// Stand-in for NGUI's UITexture (an Asset Store UI package that no registry serves): a widget with
// nothing to draw here; the game only requires it to be present.
using UnityEngine;

public class UITexture : MonoBehaviour { }
