/*
 * Base for dialogs that plays open and close sounds on Start and OnDestroy, and stores the most
 * recently enabled dialog in instance.
 */
using UnityEngine;

public class UIDialogBase : MonoBehaviour {

	public static UIDialogBase instance = null;

	public void Start ()
	{
		SoundFX.PlaySound(Game.current.dialogOpen,false,true);
	}

	public void OnDestroy ()
	{
		SoundFX.PlaySound(Game.current.dialogClose,false,true);
	}
		
	void OnEnable()
	{
		instance = this;
	}

	public virtual void OnBackClick(){}

}
