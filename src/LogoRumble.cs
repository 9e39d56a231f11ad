/*
 * A MonoBehaviour holding one serialized flag and no methods.
 */
using UnityEngine;

[System.Serializable]
public class LogoRumble : MonoBehaviour
{
	public bool onEpiloguEditorButtons;
}
