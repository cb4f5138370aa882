/*
 * Applies a drink's screen effect. Choosing a tea by name blends the post-processing LUT, bloom,
 * lens dirt and vignette toward that tea's values in a short coroutine, and clearing it blends
 * back to the base values read at startup. A fresh drink ends when either a game-day deadline or a
 * countdown runs out, and Update checks both. The active tea name and both timers are static, and
 * OnLoad reads them to decide whether to re-apply or clear the effect after a load.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.PostProcessing;
using UnityEngine.PostProcessing.Examples;

public class TeaController : MonoBehaviour {

	[Serializable]
	public class Tea{
		public string Name;
		public Texture2D LUT;
		public Texture2D DirtTexture;
		public float DirtIntensity;
		public Sprite Sprite;
		public float Bloom = 0.05f;
		public Color VignetteColor = Color.black;
		public float VignetteIntensity = 0.3f;
	}

  public Tea[] Teas;
	
	[ColorUsage(true, true, 0f, 500f, 0f, 500f)] public Color glowColor;

	public static string ActiveTea;	
	
	/// <summary>
	/// The effect length in game days; 0.05 is one twentieth of a day.
	/// </summary>
	static float TeaEffectDuration = 0.05f;
	float TeaLerpSpeed = 2f;

	public Texture2D[] RandomLUTs;

  PostProcessingBehaviour pp;
  static TeaController instance;

	UserLutModel.Settings modifyLut;
	BloomModel.Settings modifyBloom;
	VignetteModel.Settings modifyVignette;
	
	float baseBloomIntensity;
	float baseVignetteIntensity;
	
	/// <summary>
	/// Property id cached once so the glow color can be set without a string lookup.
	/// </summary>
	int treasureGlowHash = Shader.PropertyToID("_TreasureGlow");

	/// <summary>
	/// Static calls go through the last-awoken instance. The base intensities read here are what
	/// clearing a tea blends back to. A main camera with a PostProcessingBehaviour must exist.
	/// </summary>
	void Awake() {
		instance = this;
		pp = Camera.main.GetComponent<PostProcessingBehaviour>();
		baseBloomIntensity = pp.profile.bloom.settings.bloom.intensity;
		baseVignetteIntensity = pp.profile.vignette.settings.intensity;
		Shader.SetGlobalFloat("_treasureDistance", 30f);
	}

	void OnEnable() {
		SaveLoad.OnLoadGame += OnLoad;
	}

	void OnDisable() {
		SaveLoad.OnLoadGame -= OnLoad;		
		Shader.SetGlobalVector(treasureGlowHash, Color.black);
	}

	void OnLoad(){
    if(TimeCycler.GameDaysPlayed > TeaEffectEndTime) {
      SetTeaByString(null, true);
    } else if(TeaTimer < 0) {
			SetTeaByString(null, true);
		} else {
			SetTeaByString(ActiveTea, true);
		}
	}

  /// <summary>
  /// A null or empty name clears the effect; a name not found in Teas logs an error and leaves the
  /// current effect unchanged.
  /// </summary>
  public static void SetTeaByString( string tea = null, bool fromLoad = false ) {
    if(string.IsNullOrEmpty(tea)) {
      instance.SetTea(null, fromLoad);
    } else {
      for(int i = 0; i < instance.Teas.Length; i++) {
				Tea _tea = instance.Teas[i];
				if(_tea.Name == tea) {
					instance.SetTea(_tea, fromLoad);
					return;
				}
      }
      Debug.LogError("Tea with name " + tea + " not found");
    }
  }

	public static float TeaEffectEndTime;
	public static float TeaTimer = -1000;
  void SetTea( Tea tea, bool fromLoad ) {
		// Stops any blend in progress so two coroutines never write the profile at once.
		StopAllCoroutines();
    if(!fromLoad) TeaTimer = -1000;
    // Only a fresh drink sets the name, deadlines, HUD puck and glow; a load reuses what is
    // already stored.
    if(!fromLoad && (tea != null)) {
		  ActiveTea = tea.Name;
			TeaEffectEndTime = TimeCycler.GameDaysPlayed + TeaEffectDuration;
			// Converts the same fraction into a countdown. For example, a GameDayLength of 20
			// gives 20 * 0.05 * 60 = 60.
			TeaTimer = TimeCycler.GameDayLength * TeaEffectDuration * 60f;
			GameManager.instance.hud.EffectPuck.Engage(tea.Sprite);
			if(tea.Name == "MudwillowsTincture"){
				TweenManager.Tween( "treasure", this, (Color c) => { Shader.SetGlobalVector(treasureGlowHash, c); }, Color.black, glowColor, 5f);
			}
    } else if(tea == null) {
			Tokens.SetBool("treasure_eyes", false);
      ActiveTea = null;
			GameManager.instance.hud.EffectPuck.Disengage();
			// Fades the glow from whatever value it has now, so clearing partway through the
			// fade-in does not jump.
			TweenManager.Tween( "treasure", this, (Color c) => { Shader.SetGlobalVector(treasureGlowHash, c); }, (Color)Shader.GetGlobalVector(treasureGlowHash), Color.black, 5f);
		}
    // A load restores the look almost at once, while drinking blends over two seconds.
    float effectDuration = fromLoad ? 0.1f : 2f;
		if(tea != null && tea.Name == "MysteryBlend") {
			StartCoroutine(LerpTea(effectDuration, tea, GetRandomLUT()));
		} else {
			StartCoroutine(LerpTea(effectDuration, tea));
		}
	}

  Texture2D GetRandomLUT() {
    return RandomLUTs[UnityEngine.Random.Range(0, RandomLUTs.Length)];
  }

  /// <summary>
  /// The start values are read from the profile's current settings, so a blend begins from wherever
  /// the last blend or other tweens left them.
  /// </summary>
  IEnumerator LerpTea (float dur, Tea tea, Texture2D randomLUT = null) {
		// Values may have been tweened by modifiers
		modifyLut = pp.profile.userLut.settings; 
		modifyBloom = pp.profile.bloom.settings;
		modifyVignette = pp.profile.vignette.settings;
		
		float startLutContrb = modifyLut.contribution;
		float targetLutContrb = tea == null ? 0 : 1;
		
		float startBloomIntensity = modifyBloom.bloom.intensity;
		float targetBloomIntensity = tea == null ? baseBloomIntensity : tea.Bloom;
		
		float startDirtIntensity = modifyBloom.lensDirt.intensity;
		float targetDirtIntensity = tea == null ? 0 : tea.DirtIntensity;
		
		Color startVignetteColor = modifyVignette.color;
		Color targetVignetteColor = tea == null ? Color.black : tea.VignetteColor;
		
		float startVignetteIntensity = modifyVignette.intensity;
		float targetVignetteIntensity = tea == null ? baseVignetteIntensity : tea.VignetteIntensity;
		
    // The LUT is switched only when a tea is given. When clearing, it stays on while its
    // contribution fades and is turned off afterwards.
    if(tea != null) {
		if(tea.LUT != null) {
			pp.profile.userLut.enabled = true;
		} else {
			pp.profile.userLut.enabled = false;
		}
    }

		// Set lut and dirt textures (for use in lerping)
    if(tea != null && tea.LUT != null) {
			modifyBloom.lensDirt.texture = tea.DirtTexture;
      if(randomLUT != null) {
				modifyLut.lut = randomLUT;
      } else {
				modifyLut.lut = tea.LUT;
      }
    }

		float timer = 0;
    while( timer < dur ) {
      // Runs on unscaled time, so it blends even when time scale changes. For example, with dur 2,
      // after 0.5 seconds t = 0.25.
      float t = timer/dur;
			
			// Evaluate modifiers
			modifyLut.contribution = Mathf.Lerp(startLutContrb, targetLutContrb, t);
			
			modifyBloom.bloom.intensity = Mathf.Lerp(startBloomIntensity, targetBloomIntensity, t);			
			modifyBloom.lensDirt.intensity = Mathf.Lerp(startDirtIntensity, targetDirtIntensity, t);
					
			modifyVignette.color = Color.Lerp(startVignetteColor, targetVignetteColor, t);
			modifyVignette.intensity = Mathf.Lerp(startVignetteIntensity, targetVignetteIntensity, t);
			
			// Re-apply modifiers
			pp.profile.userLut.settings = modifyLut;
			pp.profile.bloom.settings = modifyBloom;
			pp.profile.vignette.settings = modifyVignette;
			
			timer += Time.unscaledDeltaTime;
      yield return null;
    }
		
		// Evaluate modifiers
		modifyLut.contribution = targetLutContrb;		
		modifyBloom.bloom.intensity = targetBloomIntensity;
		modifyBloom.lensDirt.intensity = targetDirtIntensity;
		modifyVignette.color = targetVignetteColor;
		modifyVignette.intensity = targetVignetteIntensity;
		
		// Re-apply modifiers
		pp.profile.userLut.settings = modifyLut;
		pp.profile.bloom.settings = modifyBloom;
		pp.profile.vignette.settings = modifyVignette;
    
    // Once a clear has finished fading, the LUT pass is disabled.
    if(tea == null) {
			modifyBloom.lensDirt.texture = null;
			modifyBloom.lensDirt.intensity = 0;
			pp.profile.bloom.settings = modifyBloom;
			pp.profile.userLut.enabled = false;
    }
	}
	
	void Update () {		
		// Either limit passing clears the tea.
		if(ActiveTea != null && TimeCycler.GameDaysPlayed > TeaEffectEndTime) {
			SetTea(null, false);
		} else if(ActiveTea != null && TeaTimer < 0) {
			SetTea(null, false);
		}
		
		// While MudwillowsTincture is active, inspiration drains by 0.01 per second of scaled time
		// and flashes red.
		if(ActiveTea != null && ActiveTea == "MudwillowsTincture") {
			Inspiration.AddInspiration(UnityEngine.Time.deltaTime*-.01f);
			Inspiration.FlashRed = true;
		} else {
			Inspiration.FlashRed = false;
		}
		
    // If convo mode is off
		if(!EsInput.ConvoMode) {
			TeaTimer -= UnityEngine.Time.deltaTime;
		}
	}
}
