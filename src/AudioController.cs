/*
 * Plays named sound effects through one lazily created shared AudioSource. Each clip is loaded
 * from Resources under "Audios/" on first use and cached by name, and nothing plays while sound is
 * off.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioController {
	private static Dictionary<string, AudioClip> _clipMap = new Dictionary<string, AudioClip>();
	private static AudioSource _source;
	public static AudioSource source{
		get{
			if (_source == null)
				_source = new GameObject ("AudioSource").AddComponent<AudioSource> ();
			return _source;
		}
	}

	public static void Play(string name, float volume = 1){
		if (!GameController.isSoundOn)
			return;
		if (!_clipMap.ContainsKey (name)) {
			var clip = Resources.Load<AudioClip> ("Audios/" + name);
			if (clip != null) {
				_clipMap.Add (name, clip);
			}
		}
		source.volume = volume;
		source.PlayOneShot (_clipMap[name]);
	}
}
