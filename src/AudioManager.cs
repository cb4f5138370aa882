/*
 * Plays named sounds through small pools of AudioSource objects built from source prefabs, and
 * drives exposed mixer parameters for indoor muffling, ambient fades, music ducking and master
 * volume. Awake fills a static name lookup and creates four instances per distinct prefab, and all
 * sound items using the same prefab share that one pool. Play and Stop find the item by name, take
 * a pooled source and play its next clip in turn. EnterIndoors and ExitIndoors only set targets,
 * and Update then eases the outdoor volume and lowpass toward them while lerpFor counts down.
 * Static members reach the scene component through instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Filled in Awake from Sounds; a repeated name makes Dictionary.Add throw there.
	/// </summary>
	static Dictionary<string, SoundItem> SoundsDict = new Dictionary<string, SoundItem>();
	/// <summary>
	/// Indices line up with SoundItemsWhoInitializedSources: the prefab at index k was pooled by
	/// the item at index k.
	/// </summary>
	static List<GameObject> SourcePrefabsInitialized = new List<GameObject>();
	static List<SoundItem> SoundItemsWhoInitializedSources = new List<SoundItem>();

	[System.Serializable]
	public class SoundItem
	{
		public string name;
		public GameObject source;
		public float volume = 1f;
		public float pitchVariation;
		public AudioClip[] clips;

		/// <summary>
		/// Never reset between calls, so the clip order continues across plays.
		/// </summary>
		int roundRobinIndex;

		/// <summary>
		/// Sized to instanceCountPerSource; Awake either fills it or swaps it for the shared array
		/// of the first item with the same prefab.
		/// </summary>
		[System.NonSerialized]
		public AudioSource[] pooledSources = new AudioSource[instanceCountPerSource];

		/// <summary>
		/// Round-robin: with three clips, successive calls return clips 0, 1, 2, 0. The wrap check
		/// runs before the read, so an index left past a shortened array resets, though an empty
		/// array still makes the read throw.
		/// </summary>
		public AudioClip GetNextClip()
		{
			if( roundRobinIndex >= clips.Length )
				roundRobinIndex = 0;

			int clip = roundRobinIndex;
			roundRobinIndex++;

			return clips[clip];
		}

		/// <summary>
		/// With every pooled source playing it falls back to slot 0, which is then retuned and
		/// reused while still sounding.
		/// </summary>
		public AudioSource GetAvailableSource()
		{
			foreach( var pooled in pooledSources )
			{
				if( pooled.isPlaying == false )
					return pooled;
			}

			return pooledSources[0];
		}
	}

	public AudioMixer MasterMixer;

	const int instanceCountPerSource = 4;

	static AudioManager m_instance;
	/// <summary>
	/// Searches the scene only while the cached reference is null, so the first AudioManager found
	/// is reused.
	/// </summary>
	public static AudioManager instance
	{
		get
		{
			if( m_instance == null )
				m_instance = GameObject.FindObjectOfType<AudioManager>();

			return m_instance;
		}
	}

	public SoundItem[] Sounds;

	Transform poolGroup;

	static float m_MasterVolume;
	/// <summary>
	/// The getter returns the last value set, not the mixer's value, and is 0 until first set; the
	/// setter converts through ToAudioLevel before writing.
	/// </summary>
	public static float MasterVolume
	{
		get
		{
			return m_MasterVolume;
		}
		set
		{
			instance.MasterMixer.SetFloat( "Master Volume", value.ToAudioLevel() );
			m_MasterVolume = value;
		}
	}

	/// <summary>
	/// Guards EnterIndoors and ExitIndoors so repeated calls do nothing, and is mirrored into the
	/// "is_indoors" token for saves.
	/// </summary>
	public static bool isIndoors;

	/// <summary>
	/// Seconds left for Update to keep easing; the starting 5 makes the first seconds ease toward
	/// the default targets 0 and 22000.
	/// </summary>
	[System.NonSerialized]
	public float lerpFor = 5f;

	private void OnEnable()
	{
		SaveLoad.OnLoadGame += OnLoadGame;
	}

	private void OnDisable()
	{
		SaveLoad.OnLoadGame -= OnLoadGame;
	}

	/// <summary>
	/// After a load, impacts are silenced for three seconds and the indoor state is rebuilt from
	/// the saved token, without sound isolation.
	/// </summary>
	void OnLoadGame()
	{
		StartCoroutine( DelayImpactSounds() );
		if( Tokens.GetBool( "is_indoors" ) )
			EnterIndoors( false );
		else
			ExitIndoors();
	}

	public static void SetImpactsVolume( float v )
	{
		instance.MasterMixer.SetFloat( "Impacts Volume", v );
	}

	/// <summary>
	/// Restores 0 after the wait, whatever SetImpactsVolume set in the meantime.
	/// </summary>
	System.Collections.IEnumerator DelayImpactSounds()
	{
		MasterMixer.SetFloat( "Impacts Volume", -80 );
		yield return new WaitForSeconds( 3 );
		MasterMixer.SetFloat( "Impacts Volume", 0 );
	}

	float targetLowpass = 22000;

	/// <summary>
	/// Indoors the outdoor bus heads to -11 with a 4000 lowpass over 5 seconds; with isolation it
	/// heads to -80 over 10 seconds. The interaction distance shrinks from 9.5 to 4.
	/// </summary>
	public static void EnterIndoors( bool soundIsolation = false )
	{
		if( isIndoors )
			return;

		instance.targetOutdoorVol = -11;

		if( soundIsolation )
			instance.targetOutdoorVol = -80;

		instance.targetLowpass = 4000;
		instance.lerpFor = 5;

		if( soundIsolation )
			instance.lerpFor = 10;

		Interactive.Distance = 4;

		isIndoors = true;
		Tokens.SetBool( "is_indoors", true );
	}

	public static void ExitIndoors()
	{
		if( !isIndoors )
			return;

		instance.targetOutdoorVol = 0;
		instance.targetLowpass = 22000;
		instance.lerpFor = 5;

		Interactive.Distance = 9.5f;

		isIndoors = false;
		Tokens.SetBool( "is_indoors", false );
	}

	float currentOutdoorVol;
	[System.NonSerialized]
	public float targetOutdoorVol = 0;

	/// <summary>
	/// Starts at 0 rather than the current level; FadeInAmbient runs the reverse under the same
	/// tween name.
	/// </summary>
	public static void FadeOutAmbient( float duration )
	{
		var m = instance.MasterMixer;

		TweenManager.Tween(
			"fade ambient vol",
			instance,
			( f ) =>
			{
				m.SetFloat( "Ambient Volume", f );
			},
			0,
			-80,
			duration
			);
	}

	public static void FadeInAmbient( float duration )
	{
		var m = instance.MasterMixer;

		TweenManager.Tween(
			"fade ambient vol",
			instance,
			( f ) =>
			{
				m.SetFloat( "Ambient Volume", f );
			},
			-80f,
			-0f,
			duration
			);
	}

	float lerpSpeed = 2.5f;

	/// <summary>
	/// Stores the current level and tweens it 6 lower over three seconds, e.g. from 0 to -6.
	/// </summary>
	public static void DuckMusic()
	{
		var m = instance.MasterMixer;
		m.GetFloat( "Music Volume", out storeMusicVolume );

		TweenManager.Tween(
			"duck music",
			instance,
			( f ) =>
			{
				m.SetFloat( "Music Volume", f );
			},
			storeMusicVolume,
			storeMusicVolume - 6,
			3f
			);
	}

	/// <summary>
	/// Written only by DuckMusic, so UnduckMusic depends on it being called first; a second
	/// DuckMusic before unducking records the already lowered level.
	/// </summary>
	static float storeMusicVolume;

	public static void UnduckMusic()
	{
		var m = instance.MasterMixer;

		TweenManager.Tween(
			"duck music",
			instance,
			( f ) =>
			{
				m.SetFloat( "Music Volume", f );
			},
			storeMusicVolume - 6,
			storeMusicVolume,
			4f
			);
	}

	private float currentLowpass;

	/// <summary>
	/// Each frame closes a fraction deltaTime × 2.5 of the remaining gap: at 60 fps that is about
	/// 0.042, so a lowpass at 22000 heading for 4000 first drops by 750 to 21250. Once lerpFor runs
	/// out, the values stay where they reached.
	/// </summary>
	private void Update()
	{
		lerpFor -= Time.deltaTime;

		if( lerpFor > 0 )
		{
			MasterMixer.GetFloat( "Outdoor Volume", out currentOutdoorVol );
			MasterMixer.GetFloat( "Outdoor Lowpass", out currentLowpass );

			MasterMixer.SetFloat( "Outdoor Volume", Mathf.Lerp( currentOutdoorVol, targetOutdoorVol, Time.deltaTime * lerpSpeed ) );
			MasterMixer.SetFloat( "Outdoor Lowpass", Mathf.Lerp( currentLowpass, targetLowpass, Time.deltaTime * lerpSpeed ) );
		}
	}

	/// <summary>
	/// Holds one pending name, so a second DelayedPlay before the first fires makes both
	/// invocations play the second name.
	/// </summary>
	string delayedPlayAudioClipName;

	public static void DelayedPlay( string name, float delay )
	{
		instance.delayedPlayAudioClipName = name;
		// Invoke finds the method by its string name, so renaming delayedPlay stops it being
		// called.
		instance.Invoke( "delayedPlay", delay );
	}

	void delayedPlay()
	{
		Play( delayedPlayAudioClipName );
	}

	/// <summary>
	/// An unknown name logs an error, and the null item then throws on use. Pitch is drawn evenly
	/// around 1, e.g. a variation of 0.1 gives 0.9 to 1.1.
	/// </summary>
	public static void Play( string name )
	{
		var sound = instance.GetSoundItem( name );
		var source = sound.GetAvailableSource();

		source.volume = sound.volume;
		source.pitch = UnityEngine.Random.Range( 1 - sound.pitchVariation, 1 + sound.pitchVariation );
		source.PlayOneShot( sound.GetNextClip() );
	}

	public static void Play( string name, Vector3 pos )
	{
		var sound = instance.GetSoundItem( name );
		var source = sound.GetAvailableSource();

		// Moves the shared pooled object, and it stays there until another positional play moves
		// it.
		source.transform.position = pos;
		source.volume = sound.volume;
		source.pitch = UnityEngine.Random.Range( 1 - sound.pitchVariation, 1 + sound.pitchVariation );
		source.PlayOneShot( sound.GetNextClip() );
	}

	/// <summary>
	/// Stops every source in the pool, which also cuts sounds of other items sharing the same
	/// prefab.
	/// </summary>
	public static void Stop( string name )
	{
		SoundItem sound = instance.GetSoundItem( name );
		var sources = sound.pooledSources;

		foreach( var s in sources )
		{
			s.Stop();
		}
	}

	SoundItem GetSoundItem( string name )
	{
		SoundItem sound;
		if( SoundsDict.TryGetValue( name, out sound ) )
		{
			return sound;
		}

		Debug.LogError( "There is no sound with the name " + name );
		return null;
	}

	/// <summary>
	/// The lookups are static and outlive this component, so they are cleared before refilling;
	/// pooled objects go under a new root object.
	/// </summary>
	void Awake()
	{
		SoundsDict.Clear();
		SourcePrefabsInitialized.Clear();
		SoundItemsWhoInitializedSources.Clear();

		instance.poolGroup = new GameObject( "AudioSourcesPool" ).transform;

		foreach( var s in instance.Sounds )
		{
			SoundsDict.Add( s.name, s );

			if( !SourcePrefabsInitialized.Contains( s.source ) )
			{
				SourcePrefabsInitialized.Add( s.source );
				SoundItemsWhoInitializedSources.Add( s );

				for( int i = 0; i < instanceCountPerSource; i++ )
				{
					var sourceObject = GameObject.Instantiate( s.source, instance.poolGroup );
					var source = sourceObject.GetComponent<AudioSource>();

					// Cleared because plays use PlayOneShot with a clip chosen per call.
					source.clip = null;

					s.pooledSources[i] = source;
				}
			}
			else
			{
				// Later items take the first item's array by reference; each prefab is listed
				// once, so only one item matches.
				foreach( var sitem in SoundItemsWhoInitializedSources )
				{
					if( sitem.source == s.source )
					{
						s.pooledSources = sitem.pooledSources;
					}
				}
			}
		}
	}
}
