/*
 * Drives one kind of weather. TryStartStorm starts it after 15 seconds, or at once when Instant,
 * unless another storm is running or ModifyTodWhileNear.Near is set. Starting spawns rain above
 * the player, sets stormy sky textures, installs this storm's time-of-day overrides, and tweens
 * rain, thunder, wind and ocean colour in. Each RainFactor change re-applies sky, fog, sun,
 * wetness, rain rate and volume through UpdateStorm. EndStorm tweens everything back, and
 * CleanUpStorm restores the saved values when the rain tween finishes.
 */
using UnityEngine;
using IxviVel;
using Tweener;
using System.Collections.Generic;

public class Storm : MonoBehaviour
{
    [System.NonSerialized]
    public bool InProgress = false;

    public string StormName = "Medium Rain";
    public float WindFactor = 1;
    public GameObject Rain;
    public float maxModifyTodFactor = 1;

    private GameObject _rainInstance;
    
    RainController rainController;
    AudioSource _rainSource;

    public Texture HorizonClouds;
    public Texture ZenithClouds;

    public Color OceanWeatherColor;

    public float FogVisibility = 300;
    public float StormyFactor = 1;
    public float SunIntensity = 0.5f;
    public float RainDropRate = 3500f;
    public float WetnessMultiplier = 0.8f;
    public float RainVolume = 1f;
    public float ThunderAmount = 0;
    public float StormLength = .1f;

    Material SkyMat;
    int StormyFactorID;

    public bool Instant = false;
    
    public List<TodValue> TodModify;
    /// <summary>
    /// Built from TodModify in Awake and keyed by LinkName; Dictionary.Add throws on a duplicate
    /// LinkName.
    /// </summary>
    Dictionary<string, TodValue> GeneratedDict = new Dictionary<string, TodValue>();

    float originalFogVisibility;
    float originalSunIntensity;
    int weatherColorID;

    public float lerpDuration = 50f;
    float m_RainFactor;
    /// <summary>
    /// The setter returns early on an unchanged value, so UpdateStorm runs only when the tween
    /// moves the factor.
    /// </summary>
    public float RainFactor {
        get { return m_RainFactor; }
        set {
            if (value == m_RainFactor) return;
            m_RainFactor = value;
            UpdateStorm();
        }
    }

    void Awake () {
        foreach (var wm in TodModify)
        {
            GeneratedDict.Add(wm.LinkName, wm);
        }

        StormyFactorID = Shader.PropertyToID("_StormyFactor");
        weatherColorID = Shader.PropertyToID("_WeatherColor");
    }

    void Start()
    {
        // The fog and sun values are read in Start, so cleanup restores the values from then, not
        // those at storm start.
        SkyMat = DayCycler.instance.SkyboxMat;
        originalFogVisibility = DayCycler.instance.fogVolume.Visibility;
        originalSunIntensity = DayCycler.instance.sun.intensity;
    }
	/// <summary>
	/// Runs for every enabled storm, whether or not it is in progress, so the lowest limit among
	/// them wins.
	/// </summary>
	void LateUpdate () {
	    if(DayCycler.ModifyFactor > maxModifyTodFactor)
        {
            DayCycler.ModifyFactor = maxModifyTodFactor;

        }
	}
    
    public void TryStartStorm()
    {
        if (StormManager.AnyStormInProgress) return;
        if (ModifyTodWhileNear.Near) return;

        if (!Instant)
            Invoke("StartStorm", 15);
        else // START STORM IMMINENTLY
            StartStorm();
    }

    public void StartStorm()
    {
        InProgress = true;

        // Instant storms fade in over 0.1 instead of lerpDuration.
        float lerpTime = Instant ? .1f : lerpDuration;

        _rainInstance = Instantiate(Rain);
        // Parented 6 units above the player so the rain follows them.
        _rainInstance.transform.parent = Quarirex.Player.t;
        _rainInstance.transform.localPosition = new Vector3(0, 6, 0);

        rainController = _rainInstance.GetComponent<RainController>();
        _rainSource = _rainInstance.GetComponent<AudioSource>();

        SkyMat.SetTexture("_HorizonCloudsStormy", HorizonClouds);
        SkyMat.SetTexture("_ZenithCloudsStormy", ZenithClouds);

        // Hands this storm's overrides to DayCycler by assigning the dictionary reference.
        DayCycler.TodModify = GeneratedDict;

        TweenManager.Tween("Rain", this, f => RainFactor = f, 0, 1, lerpTime);
		TweenManager.Tween("Thunder", this, f => ThunderController.SetThunderAmount(f), 0, ThunderAmount, lerpTime);

 		TweenManager.Tween("Wind", this, f => Shader.SetGlobalFloat("GlobalWind", f), 0, WindFactor, lerpTime);
        TweenManager.Tween("OceanWeatherColor", this, c => Shader.SetGlobalColor(weatherColorID, c), Color.white, OceanWeatherColor, lerpTime);
    }

    void UpdateStorm()
    {
        if (!InProgress) return;

        float factor = RainFactor;

        // Sky storminess uses EarlyLerp, while wetness, rain rate and volume use LateLerp, so the
        // sky and the rain change along different curves.
        float stormy = Mathfx.EarlyLerp(0, StormyFactor, factor);

        // E.g. factor 0.5 with maxModifyTodFactor 1 gives ModifyFactor 0.5 and fog halfway from
        // its original value to FogVisibility.
        DayCycler.ModifyFactor = factor * maxModifyTodFactor;
        SkyMat.SetFloat(StormyFactorID, stormy);
        DayCycler.instance.fogVolume.Visibility = Mathf.Lerp(originalFogVisibility, FogVisibility, factor);
        DayCycler.instance.sun.intensity = Mathf.Lerp(originalSunIntensity, SunIntensity, factor);

        Shader.SetGlobalFloat("_Wetness", Mathfx.LateLerp(0, WetnessMultiplier, factor));

        rainController.EmissionRate = Mathfx.LateLerp(0, RainDropRate, factor);
        
        // The rain prefab may have no AudioSource.
        if(_rainSource != null)
        {
            _rainSource.volume = Mathfx.LateLerp(0, RainVolume, factor);
        }
    }

    public void EndStorm()
    {
        // Cancels a pending delayed start, even when the storm never began.
        CancelInvoke("StartStorm");
        if (!InProgress) return;

        float lerpTime = Instant ? .1f : lerpDuration;

        if(Instant)
        {
            // Instant endings make the time cycler update every frame until CleanUpStorm clears
            // the flag.
            TimeCycler.ForceUpdateEveryFrame = true;
        }
        
        // Only the rain tween, with Hermite easing, carries the end action, so cleanup waits for
        // it.
        TweenManager.Add(new Tweener.Tween("Rain",this, f => RainFactor = f,1,0,lerpTime, Tween.LerpType.Hermite) { endAction = () => { CleanUpStorm(); } } );

        TweenManager.Tween("Thunder", this, f => ThunderController.SetThunderAmount(f), ThunderAmount, 0, lerpTime);
        
        TweenManager.Tween("OceanWeatherColor", this, c => Shader.SetGlobalColor(weatherColorID, c), OceanWeatherColor, Color.white, lerpTime);

        TweenManager.Tween("Wind", this, f => Shader.SetGlobalFloat("GlobalWind", f), WindFactor, 0, lerpTime);
        
        // Instant lasts for one ending, so later starts use the normal fade again.
        Instant = false;
    }

    void CleanUpStorm()
    {
        Destroy(_rainInstance);

        AudioManager.Stop("Thunder");

        TimeCycler.ForceUpdateEveryFrame = false;

        InProgress = false;

        SkyMat.SetFloat(StormyFactorID, 0);
        DayCycler.instance.fogVolume.Visibility = originalFogVisibility;
        DayCycler.instance.sun.intensity = originalSunIntensity;
        Shader.SetGlobalFloat("_Wetness", 0);
        // Wind is set back to 1, not the 0 the fade-out ended on.
        Shader.SetGlobalFloat("GlobalWind", 1);
    }
    
}
