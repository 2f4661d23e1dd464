/*
 * Declares the calls an ad platform offers: show an interstitial and report whether it still shows
 * or was shown.
 */
using UnityEngine;

public interface IAdsPlatform
{
	void ShowInterstitial(); 
	bool       StillShow();
	bool 	   WasShow();
}
