// Stands in for the NGUI UI library: UISpriteAnimation. It cycles the UISprite on its GameObject
// through the sprites of the sprite's atlas whose names start with namePrefix (in name order),
// framesPerSecond frames a second, from the first again when loop is on.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	public bool loop = true;

	UISprite mSprite;
	List<string> mNames = new List<string>();
	int mIndex = 0;
	float mDelta = 0f;
	bool mActive = true;

	public int framesPerSecond
	{
		get { return mFPS; }
		set { mFPS = value; }
	}

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix != value)
			{
				mPrefix = value;
				RebuildSpriteList();
			}
		}
	}

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!mActive || mNames.Count < 2 || mFPS <= 0 || mSprite == null)
			return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		int shown = mIndex;
		while (mDelta >= rate && mActive)
		{
			mDelta -= rate;
			if (mIndex + 1 < mNames.Count)
				mIndex++;
			else if (loop)
				mIndex = 0;
			else
				mActive = false;
		}
		// The sprite changes only when a frame passes, so a name set meanwhile stays.
		if (mIndex != shown)
			mSprite.spriteName = mNames[mIndex];
	}

	/// <summary>Collects the frame names again from the sprite's atlas and restarts.</summary>
	public void RebuildSpriteList()
	{
		if (mSprite == null)
			mSprite = GetComponent<UISprite>();
		mNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (string name in mSprite.atlas.spriteNames)
			{
				if (string.IsNullOrEmpty(mPrefix) || name.StartsWith(mPrefix))
					mNames.Add(name);
			}
			mNames.Sort(string.CompareOrdinal);
		}
		mIndex = 0;
		mDelta = 0f;
		mActive = true;
		if (mNames.Count > 0)
			mSprite.spriteName = mNames[0];
	}
}
