/*
 * Pairs a Binds value with the Unity key that triggers it.
 */
using UnityEngine;

[System.Serializable]
public class KeyboardBinding
{
	public Binds Bind;
	public KeyCode Code;
}
