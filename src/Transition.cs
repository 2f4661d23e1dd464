using UnityEngine;

/// <summary>
/// Loading cover over the whole screen, on a persistent "Transition" object made at first use. Its
/// BoxCollider swallows input while the cover is shown or the lock is set; the child "Cover" is the
/// cover itself, active only while shown.
/// </summary>
public class Transition : MonoBehaviour
{
	private static Transition current;

	private BoxCollider lockCollider;
	private GameObject cover;
	private bool isShown;
	private bool isLocked;

	private static Transition GetCurrent()
	{
		if (current == null)
		{
			GameObject go = new GameObject("Transition");
			DontDestroyOnLoad(go);
			current = go.AddComponent<Transition>();
			current.lockCollider = go.AddComponent<BoxCollider>();
			// Larger than any screen and in front of the UI, so no click reaches what is behind.
			current.lockCollider.size = new Vector3(10000, 10000, 1);
			current.lockCollider.center = new Vector3(0, 0, -100);
			current.cover = new GameObject("Cover");
			current.cover.transform.parent = go.transform;
		}
		return current;
	}

	/// <summary>
	/// Shows or hides the cover; input stays blocked while either the cover or the lock is on.
	/// </summary>
	public static void Set(bool show)
	{
		Transition t = GetCurrent();
		t.isShown = show;
		t.Refresh();
	}

	/// <summary>
	/// Blocks input without the cover, e.g. during a background download.
	/// </summary>
	public static void SetLockCollider(bool locked)
	{
		Transition t = GetCurrent();
		t.isLocked = locked;
		t.Refresh();
	}

	private void Refresh()
	{
		cover.SetActive(isShown);
		lockCollider.enabled = isShown || isLocked;
	}
}
