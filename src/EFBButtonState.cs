/*
 * Declares the facebook button's two states, with login as zero and so the default.
 */
using UnityEngine;

public enum EFBButtonState
{
	login = 0,
	friends,
}
