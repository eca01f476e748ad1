using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public AudioSource source;
	public List<AudioClip> clips = new List<AudioClip>();

	public void PlayTrack(string clipName, float startTime, float endTime)
	{
		source.clip = clips.Find(o => o.name == clipName);
		source.time = startTime;
		source.Play();
	}
}
