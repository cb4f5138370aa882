/*
 * Controls background music and jingles through static state, which one scene instance sets up.
 * Awake must run first, because it stores the instance and instantiates the music and jingle
 * source objects that every static method reads. Play resolves a song, applies priority and repeat
 * checks, then starts it directly or through fade coroutines. Those coroutines destroy an old
 * source object while CreateNewMusicSource swaps in a fresh one. PlayJingle ducks the music with a
 * tween and restores it later by invoking MusicReenter. Update starts an overworld song after a
 * long silence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quarirex;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	/// <summary>
	/// This reads whichever source object is current, so after Stop or FadeOut it reports the new,
	/// silent one.
	/// </summary>
	public static bool isPlaying
	{
		get
		{
			return MusicManager.MusicSourceInstance.GetComponent<AudioSource>().isPlaying;
		}
	}

	private void Awake()
	{
		// Static fields outlive scene loads, so each Awake resets them and rebuilds both sources.
		MusicManager.CurrentSong = null;
		MusicManager.instance = this;
		MusicManager.MusicSourceInstance = UnityEngine.Object.Instantiate<GameObject>(this.MusicSource);
		MusicManager.JingleSourceInstance = UnityEngine.Object.Instantiate<GameObject>(this.JingleSource);
		MusicLooper.AllMusicLooperSources.Clear();
		MusicLooper.MusicLooperQueue.Clear();
	}

	/// <summary>
	/// This is a linear, case-sensitive search that returns the first song with that name, or logs
	/// an error and returns null.
	/// </summary>
	private static MusicManager.Song GetSong(string name)
	{
		foreach (MusicManager.Song song in MusicManager.instance.songs)
		{
			if (song.Name == name)
			{
				return song;
			}
		}
		Debug.LogError(name + " is not a song that I recognize");
		return null;
	}

	private static MusicManager.Song GetRandomOverworldSong()
	{
		List<MusicManager.Song> list = new List<MusicManager.Song>();
		foreach (MusicManager.Song song in MusicManager.instance.songs)
		{
			if (song.isOverworld)
			{
				list.Add(song);
			}
		}
		if (list.Count == 0)
		{
			Debug.LogError("There are no overworld songs!");
			return null;
		}
		// Random.Range with integers excludes the upper bound, so every index in the list is
		// reachable.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static MusicManager.Song GetCurrentSong()
	{
		return MusicManager.CurrentSong;
	}

	public static void Play(string songName, MusicManager.TransitionType transType = MusicManager.TransitionType.FadeFirst, int priorityOverride = -1, float punchTime = 0f, float fadeDur = 0f)
	{
		MusicManager.punchTime = punchTime;
		MusicManager.Song song;
		// The name "overworld", in any letter case, picks a random overworld song.
		if (songName.ToLower() == "overworld")
		{
			song = MusicManager.GetRandomOverworldSong();
		}
		else
		{
			song = MusicManager.GetSong(songName);
		}
		if (song == null)
		{
			return;
		}
		// Priority only matters while something plays. With no override, a priority 1 song can't
		// replace a current priority 2 song. An override of 0, as Update uses, is likewise
		// rejected while the current song is above 0.
		if (MusicManager.MusicSourceInstance.GetComponent<AudioSource>().isPlaying && MusicManager.CurrentSong != null)
		{
			if (priorityOverride != -1 && priorityOverride < MusicManager.CurrentSong.Priority)
			{
				return;
			}
			if (priorityOverride == -1 && song.Priority < MusicManager.CurrentSong.Priority)
			{
				return;
			}
		}
		// PlayCurrent inserts names at index 0, so this rejects the song when it matches either of
		// the two most recently started names.
		for (int i = 0; i < 2; i++)
		{
			if (MusicManager.PreviouslyPlayed != null && MusicManager.PreviouslyPlayed.Count > i && MusicManager.PreviouslyPlayed[i] == song.Name)
			{
				return;
			}
		}
		// CurrentSong is set before any transition, so the coroutines below play the new song.
		MusicLooper.MusicLooperQueue.Clear();
		MusicManager.CurrentSong = song;
		// A fadeDur of zero means the default of 4 seconds.
		float fadeDur2 = (fadeDur == 0f) ? MusicManager.defaultFadeDuration : fadeDur;
		if (!MusicManager.MusicSourceInstance.GetComponent<AudioSource>().isPlaying)
		{
			MusicManager.PlayCurrent();
			return;
		}
		if (transType == MusicManager.TransitionType.Instant)
		{
			MusicManager.PlayCurrent();
			return;
		}
		if (transType == MusicManager.TransitionType.FadeFirst)
		{
			MusicManager.instance.StartCoroutine(MusicManager.instance.FadeThenPlay(fadeDur2, song));
			return;
		}
		if (transType == MusicManager.TransitionType.PlayWhileFade)
		{
			// StartCoroutine runs FadeThenDestroy up to its first yield right away. It therefore
			// captures the old source before CreateNewMusicSource replaces the static reference,
			// and this order must stay.
			MusicManager.instance.StartCoroutine(MusicManager.instance.FadeThenDestroy(fadeDur2));
			MusicManager.CreateNewMusicSource();
			MusicManager.PlayCurrent();
			return;
		}
		if (transType == MusicManager.TransitionType.CrossFade)
		{
			MusicManager.instance.StartCoroutine(MusicManager.instance.FadeThenDestroy(fadeDur2));
			MusicManager.CreateNewMusicSource();
			MusicManager.instance.StartCoroutine(MusicManager.instance.FadeIn(MusicManager.defaultFadeDuration));
		}
	}

	public static void FadeOut(float fadeDur = 0f)
	{
		float duration = (fadeDur == 0f) ? MusicManager.defaultFadeDuration : fadeDur;
		MusicManager.instance.StartCoroutine(MusicManager.instance.FadeThenDestroy(duration));
		// The replacement source is left silent, so isPlaying turns false and Update's silence
		// timer starts counting.
		MusicManager.CreateNewMusicSource();
	}

	public static void Stop()
	{
		// The whole music GameObject is destroyed, not only its AudioSource.
		UnityEngine.Object.Destroy(MusicManager.MusicSourceInstance);
		MusicManager.CreateNewMusicSource();
	}

	/// <summary>
	/// The fade is linear and uses unscaled time, so it runs while the game is paused. For example,
	/// with duration 4 and song volume 0.8, the volume is 0.4 after 2 seconds.
	/// </summary>
	private IEnumerator FadeIn(float duration)
	{
		AudioSource source = MusicManager.MusicSourceInstance.GetComponent<AudioSource>();
		source.volume = 0f;
		MusicManager.PlayCurrent();
		float targetVolume = MusicManager.CurrentSong.Volume;
		float timer = 0f;
		while (timer < duration)
		{
			source.volume = targetVolume * (timer / duration);
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		source.volume = targetVolume;
		yield break;
	}

	private IEnumerator FadeThenDestroy(float duration)
	{
		AudioSource source = MusicManager.MusicSourceInstance.GetComponent<AudioSource>();
		float timer = 0f;
		float initialVolume = source.volume;
		while (timer < duration)
		{
			// One full unit of volume is removed over the duration. For example, from 0.5 over 4
			// s, the volume reaches 0 at 2 s.
			source.volume = initialVolume - timer / duration;
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		UnityEngine.Object.Destroy(source.gameObject);
		yield break;
	}

	private IEnumerator FadeThenPlay(float duration, MusicManager.Song newSong)
	{
		AudioSource source = MusicManager.MusicSourceInstance.GetComponent<AudioSource>();
		float timer = 0f;
		float initialVolume = source.volume;
		while (timer < duration)
		{
			source.volume = initialVolume - timer / duration;
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		// This starts whatever CurrentSong is when the fade ends, on the same source object.
		MusicManager.PlayCurrent();
		yield break;
	}

	private static void CreateNewMusicSource()
	{
		MusicManager.MusicSourceInstance = UnityEngine.Object.Instantiate<GameObject>(MusicManager.instance.MusicSource);
	}

	private static void PlayCurrent()
	{
		MusicManager.PreviouslyPlayed.Insert(0, MusicManager.CurrentSong.Name);
		AudioSource component = MusicManager.MusicSourceInstance.GetComponent<AudioSource>();
		component.volume = MusicManager.CurrentSong.Volume;
		// The clip is loaded from Resources by the song's Name.
		component.clip = (Resources.Load(MusicManager.CurrentSong.Name) as AudioClip);
		if (component != null && component.clip != null)
		{
			MusicManager.lastSongLength = component.clip.length;
		}
		component.Play();
		// The start offset is applied after Play, so the song begins at punchTime seconds.
		component.time = MusicManager.punchTime;
	}

	public static void PlayJingle(string name, bool duck = false)
	{
		AudioSource musicSource = MusicManager.MusicSourceInstance.GetComponent<AudioSource>();
		AudioSource component = MusicManager.JingleSourceInstance.GetComponent<AudioSource>();
		AudioClip audioClip = Resources.Load(name) as AudioClip;
		if (duck)
		{
			// Cancelling pending invokes keeps an earlier jingle's MusicReenter from raising the
			// volume in the middle of this one.
			MusicManager.instance.CancelInvoke();
			TweenManager.Tween("FadeMusic", MusicManager.instance, delegate(float f)
			{
				musicSource.volume = f;
			}, musicSource.volume, 0f, MusicManager.jingleDuckDuration);
			// The music comes back once the jingle clip's length in seconds has passed.
			MusicManager.instance.Invoke("MusicReenter", audioClip.length);
		}
		component.PlayOneShot(audioClip, 1f);
	}

	private void MusicReenter()
	{
		AudioSource musicSource = MusicManager.MusicSourceInstance.GetComponent<AudioSource>();
		// Nothing is restored if the music was stopped or replaced by a silent source.
		if (musicSource == null || !musicSource.isPlaying)
		{
			return;
		}
		TweenManager.Tween("FadeMusic", MusicManager.instance, delegate(float f)
		{
			musicSource.volume = f;
		}, 0f, MusicManager.CurrentSong.Volume, MusicManager.jingleDuckDuration);
	}

	private void OnEnable()
	{
		SaveLoad.OnLoadGame += this.OnLoad;
	}

	private void OnDisable()
	{
		SaveLoad.OnLoadGame -= this.OnLoad;
	}

	private void OnLoad()
	{
		MusicManager.PreviouslyPlayed.Clear();
		// 196 against the 200 s threshold means overworld music starts after about 4 s of silence
		// following a load.
		this.silenceTimer = 196f;
	}

	private void Update()
	{
		// The call repeats every frame while these conditions hold and nothing plays, so a random
		// pick rejected by the repeat check is retried on the next frame.
		if (this.silenceTimer > maxSilenceInterval && !Monologue.LockMusic && !BardSong.isAnyBardPlaying && !GameManager.isMainMenuOpen && Tokens.GetBool("intro_done") && ExtensionMethods.Between(TimeCycler.DayTime, 0.23f, 0.78f))
		{
			MusicManager.Play("overworld", MusicManager.TransitionType.FadeFirst, 0, 0f, 0f);
		}
		if (MusicManager.isPlaying)
		{
			this.silenceTimer = 0f;
			return;
		}
		this.silenceTimer += Time.deltaTime;
	}

	private static MusicManager instance;

	public GameObject MusicSource;

	public GameObject JingleSource;

	private static GameObject MusicSourceInstance;

	private static GameObject JingleSourceInstance;

	public MusicManager.Song[] songs;

	private const float maxSilenceInterval = 200f;

	private float silenceTimer = 196f;

	private static MusicManager.Song CurrentSong = null;

	private static float defaultFadeDuration = 4f;

	private static float punchTime = 0f;

	/// <summary>
	/// Index 0 holds the most recently started song name. The list is cleared only on a game load.
	/// </summary>
	private static List<string> PreviouslyPlayed = new List<string>();

	public static float lastSongLength = 120f;

	private static float jingleDuckDuration = 3f;

	[Serializable]
	public class Song
	{
		public string Name;

		public int Priority;

		public bool isOverworld;

		public float Volume = 1f;
	}

	public enum TransitionType
	{
		Instant,
		FadeFirst,
		PlayWhileFade,
		CrossFade
	}
}
