using UnityEngine;

/// <summary>
/// Turns its GameObject between two sets of euler angles. The angles are interpolated as they are,
/// not as rotations, so to.z = 1044 turns the object 1044 degrees, extra turns included.
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}

	/// <summary>
	/// Turns go from its current local rotation to rot over duration seconds.
	/// </summary>
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = comp.transform.localEulerAngles;
		comp.to = rot.eulerAngles;

		if (duration <= 0f)
			comp.Sample(1f, true);

		return comp;
	}
}
