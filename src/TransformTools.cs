/*
 * Static helpers that set one axis of a transform's local position and leave the other two
 * unchanged.
 */
using UnityEngine;

public class TransformTools
{
	public static void SetPositionX(Transform trans, float x_value)
	{
		// localPosition returns a Vector3 copy, so the edited copy must be assigned back for the
		// change to take effect.
		Vector3 vector3 = trans.localPosition;
		vector3.x = x_value;
		trans.localPosition = vector3;
	}

	public static void SetPositionY(Transform trans, float y_value)
	{
		Vector3 vector3 = trans.localPosition;
		vector3.y = y_value;
		trans.localPosition = vector3;
	}
}
