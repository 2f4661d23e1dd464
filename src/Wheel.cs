/*
 * Declares three flare states, with idle as zero and so the default value.
 */
using UnityEngine;

public enum EWheelFlareState
{
	idle = 0,
	spin,
	win
}
