/*
 * Serializable record, editable in the inspector, pairing a frame sprite and animator with a
 * background sprite and animator.
 */
using UnityEngine;

[System.Serializable]
public class FrameInfo
{
	public int id;

	[Header("Frame")]
	public Sprite frameSprite;
	public RuntimeAnimatorController frameAnim;

	[Header("Background")]
	public Sprite bgSprite;
	public RuntimeAnimatorController bgAnim;

	[Space(5)]
	public bool withLineColor;
	public string name = "New frame";
}
