// Stand-in for NGUI's UIButtonSound: the clip a button plays on a trigger; keeps its settings, makes no sound.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
}
