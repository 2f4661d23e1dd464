/*
 * Declares reel motion modes, with none as zero and so the default value of unset fields.
 */
using UnityEngine;

public enum EReelMode
{
	none = 0,
    rotate,
    start_stop,
    stop,
    rotate_back,
	shift,
	shift_back,
}
