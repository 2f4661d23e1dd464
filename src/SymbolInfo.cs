/*
 * Describes one symbol's look in normal, active and extra-active states, each with its own sprite
 * and animator controller, plus a sound, prefab and frame id for the two lit states.
 */
using UnityEngine;

[System.Serializable]
public class SymbolInfo
{
	public int id;
	
	[Header("Normal")]
	public Sprite normalSprite;
	public RuntimeAnimatorController normalAnim;
	
	[Header("Active")]
	public Sprite activeSprite;
	public RuntimeAnimatorController activeAnim;

	public AudioClip activeSound;

	public GameObject ActivePrefab;
	public int activeFrameId;
	
	[Header("ActiveEx")]
	public Sprite activeExSprite;
	public RuntimeAnimatorController activeExAnim;
	
	public AudioClip activeExSound;

	public GameObject activeExPrefab;
	public int activeExFrameId;
	
	/// <summary>
	/// UISymbol uses this duration whenever a caller passes a time of zero or less.
	/// </summary>
	public float activeTime = 2;
	
	public bool useActiveFrame = true;
	public bool useExActiveFrame = true;
}
