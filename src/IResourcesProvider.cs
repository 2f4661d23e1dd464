/*
 * Declares loading an audio clip by name, handing the clip to a callback rather than returning it.
 */
using UnityEngine;
using System;

public interface IResourcesProvider
{
	void LoadAudioClip(string clip_name, Action<AudioClip> onLoad);
}
