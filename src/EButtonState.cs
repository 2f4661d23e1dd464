/*
 * Declares normal, pressed and disabled button states; normal is first and so is the default.
 */
using UnityEngine;

public enum EButtonState
{
	normal,
	pressed,
	disabled,
}
