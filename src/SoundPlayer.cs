/*
 * Plays clips by name: Awake publishes the latest instance, and Play sends every clip whose name
 * matches to this object's AudioSource at the given volume.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {

	public static SoundPlayer Instance;
	public AudioClip[] Clips;

	void Awake ()
	{
		Instance = this;
	}

	public void Play(string name, float volume)
	{
		foreach(AudioClip clip in Clips)
		{
			if(clip.name == name)
			{
				GetComponent<AudioSource>().PlayOneShot(clip, volume);
			}
		}
	}
}
