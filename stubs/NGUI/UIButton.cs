// Stands in for the NGUI UI library: UIButton. The OnClick message (sent by the UI camera, or by a
// host) runs its onClick delegates while the button is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick delegates are running, null otherwise.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;

	/// <summary>Whether the button reacts to clicks.</summary>
	public bool isEnabled
	{
		get { return mIsEnabled && enabled; }
		set { mIsEnabled = value; }
	}

	void OnClick()
	{
		if (!isEnabled)
			return;
		UIButton previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = previous;
		}
	}
}
