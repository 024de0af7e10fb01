using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds, voices and music from Resources ("Sound/", "Voice/<folder>", "Music/"), one
/// AudioSource per clip path, on an object kept across scenes.
/// </summary>
public class AudioPlayer : MonoBehaviour {

	static AudioPlayer instance;
	public static AudioPlayer Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject ("AudioPlayer");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<AudioPlayer> ();
			}
			return instance;
		}
	}

	// A two-part number (for example "fifty" + "seven") speaks its second part this much later.
	const float secondVoiceDelay = 0.5f;

	Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource> ();
	AudioSource bgSource;
	string bgName;

	AudioSource Source (string path)
	{
		AudioSource s;
		if (!sources.TryGetValue (path, out s)) {
			s = gameObject.AddComponent<AudioSource> ();
			sources [path] = s;
		}
		return s;
	}

	void Play (string path, float volume, float delay, bool loop)
	{
		AudioSource s = Source (path);
		s.clip = Resources.Load<AudioClip> (path);
		s.volume = volume;
		s.loop = loop;
		if (delay > 0) {
			StartCoroutine (PlayLater (s, delay));
		} else {
			s.Play ();
		}
	}

	IEnumerator PlayLater (AudioSource s, float delay)
	{
		yield return new WaitForSeconds (delay);
		s.Play ();
	}

	public void PlayUIButtonSound ()
	{
		PlaySound ("button_sound");
	}

	public void PlayWrongButtonSound ()
	{
		PlaySound (GameData.instance.GetRandomWrongSound ());
	}

	public void PlaySound (string name, float volume = 1f, float delay = 0f)
	{
		Play ("Sound/" + name, volume, delay, false);
	}

	public void StopSound (string name)
	{
		AudioSource s;
		if (sources.TryGetValue ("Sound/" + name, out s)) {
			s.Stop ();
		}
	}

	/// <summary>
	/// An empty folder means the current language's voice folder. A number is spoken through its
	/// English word clips: 0 to 20 (and 30, 45) as one word, others as tens then ones.
	/// </summary>
	public void PlayVoice (string name, string folder = "", float volume = 1f, float delay = 0f)
	{
		if (folder == string.Empty) {
			folder = LanguageManager.instance.GetVoiceFolder ();
		}
		int num;
		if (int.TryParse (name, out num)) {
			name = NumberNameM.instance.TurnNumToStr (num);
			if (name == string.Empty) {
				name = NumberNameM.instance.GetTensSoundName (num);
				string ones = NumberNameM.instance.GetOnesSoundName (num);
				if (ones != string.Empty) {
					Play ("Voice/" + folder + ones, volume, delay + secondVoiceDelay, false);
				}
			}
		}
		Play ("Voice/" + folder + name, volume, delay, false);
	}

	/// <summary>
	/// Loops the background music; asking again for the one already set keeps it going.
	/// </summary>
	public void PlayBgMusic (string name)
	{
		if (bgName == name) {
			return;
		}
		bgName = name;
		if (bgSource == null) {
			bgSource = gameObject.AddComponent<AudioSource> ();
		}
		bgSource.clip = Resources.Load<AudioClip> ("Music/" + name);
		bgSource.loop = true;
		bgSource.Play ();
	}

	/// <summary>
	/// A sound kept playing (callers may ask every frame) until StopMusicByPath.
	/// </summary>
	public void PlayMusic (string name, float volume = 1f, bool loop = true)
	{
		AudioSource s = Source ("Sound/" + name);
		if (s.isPlaying) {
			return;
		}
		Play ("Sound/" + name, volume, 0f, loop);
	}

	public void StopMusicByPath (string name)
	{
		StopSound (name);
	}
}
