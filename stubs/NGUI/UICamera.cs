// Stands in for the NGUI UI library: UICamera, the camera that sends input messages (OnClick,
// OnPress, OnDrag) to UI objects. Here it only tells the code which UI camera is current and where
// the last touch was; a host sends the messages itself and may set currentTouch first.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>A mouse or finger: where it is and how far it moved in the last frame.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	/// <summary>The UI camera, set when one awakes or is enabled.</summary>
	public static UICamera current;

	/// <summary>The Camera on the current UI camera's GameObject.</summary>
	public static Camera currentCamera;

	/// <summary>The touch being handled.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	void Awake()
	{
		MakeCurrent();
	}

	void OnEnable()
	{
		MakeCurrent();
	}

	void OnDestroy()
	{
		if (ReferenceEquals(current, this))
		{
			current = null;
			currentCamera = null;
		}
	}

	void MakeCurrent()
	{
		current = this;
		currentCamera = GetComponent<Camera>();
	}
}
