/*
 * Lobby start-up: initialises promotions, calls Transition.Set(false) after two seconds, and the
 * Play button loads the built-in red_slot game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyScreen : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		PromotionsManager.Init();

		StartCoroutine(WaitAndUnlock());
	}

	private IEnumerator WaitAndUnlock()
	{
		yield return new WaitForSeconds(2);
		Transition.Set(false);
	}

	public void OnPlayClick()
	{
		Game.LoadBuildInGame("red_slot");
	}
}
