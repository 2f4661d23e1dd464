/*
 * Declares the video play modes, once or loop, and the three video shader modes.
 */
using UnityEngine;

public enum VideoPlayMode
{
	ONCE, 
	LOOP
};

public enum VideoShaderMode
{
	TEXTURE,
	TRANSPARENT,
	ADDATIVE
}
