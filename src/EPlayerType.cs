/*
 * Declares whether a player is mobile or facebook, with mobile as zero and the default.
 */
using UnityEngine;

public enum EPlayerType
{
	mobile = 0,
	facebook,
}
