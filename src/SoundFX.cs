using UnityEngine;

/// <summary>
/// One playing sound on an object of its own, with its AudioSource; the object removes itself when a
/// non-looping clip ends.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundFX : MonoBehaviour
{
	/// <summary>
	/// A sound effect rather than music.
	/// </summary>
	public bool sfx;

	private AudioSource source;

	public float volume
	{
		get { return source.volume; }
		set { source.volume = value; }
	}

	void Awake()
	{
		source = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Returns null for a null clip, so callers check the result before setting volume.
	/// </summary>
	public static SoundFX PlaySound(AudioClip clip, bool loop, bool sfx)
	{
		if (clip == null)
			return null;

		GameObject go = new GameObject("SoundFX");
		SoundFX fx = go.AddComponent<SoundFX>();
		fx.sfx = sfx;
		fx.source.clip = clip;
		fx.source.loop = loop;
		fx.source.Play();

		// A looping sound plays until its object is destroyed.
		if (!loop)
			Destroy(go, clip.length);

		return fx;
	}
}
