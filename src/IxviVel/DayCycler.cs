/*
 * Blends a list of time-of-day presets into CurrentTod and pushes the blended values onto the sun,
 * moon, planet light, fog volume, skybox material and a global ambient color. SetTime clamps a
 * 0..1 time, UpdateCurrentTod picks the nearest preset and its neighbour (wrapping across the 0/1
 * boundary), interpolates every value, then layers the static modify and override tables on top.
 * SyncScene builds the name-to-action list on first use, and building it also validates every
 * preset so each holds exactly one value per link name. Each TimeOfDay caches its values in a
 * name-keyed dictionary built lazily on first lookup, and ClearAllDictionaries empties those
 * caches whenever value lists change so they rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using IxviVel;

[ExecuteInEditMode]
public class DayCycler : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the most recently awakened DayCycler is the one exposed here.
    /// </summary>
    public static DayCycler instance;

    public Light sun;
    public FogVolume fogVolume;
    public Light Moon;
    public Light PlanetLight;
    public Material SkyboxMat;

    /// <summary>
    /// Cached shader property IDs for the skybox sync methods; GetMaterialPropertyNameIds fills the
    /// ones those methods read.
    /// </summary>
    private int _HorizonColorId;
    private int _ZenithColorId;
    private int _RimColorId;
    private int _RimExponentId;
    private int _RimTextureInfluenceId;
    private int _EmissionStrengthId;
    private int _ShadowColorId;

    [HideInInspector] public bool ObjectReferencesFoldout = false;
    [HideInInspector] public bool LockCurrent = false;
    [HideInInspector] public bool TodCandidateFoldout = true;
    [HideInInspector] public bool TodEntryFoldout = true;

    /// <summary>
    /// Not serialized, so it starts empty after each load; an empty list is what tells
    /// BuildReferences the links still need building.
    /// </summary>
    List<ValueLink> ValueLinkEntries = new List<ValueLink>();
    /// <summary>
    /// Holds the blended result; UpdateCurrentTod overwrites its name, time and every value on each
    /// call.
    /// </summary>
    [HideInInspector] public TimeOfDay CurrentTod = new TimeOfDay("New Tod", 0.0f, new List<TodValue>());
    [HideInInspector] public List<TimeOfDay> TodEntries = new List<TimeOfDay>();
    [HideInInspector] public string LatestTod = "None";

    /// <summary>
    /// Shared by all instances; at 0 the override layer is skipped, at 1 a listed value is replaced
    /// outright, and it is applied after the modify layer so it has the last word.
    /// </summary>
    [Range(0f, 1f)]
    public static float OverrideFactor = 0f;
    [HideInInspector]
    public static Dictionary<string, TodValue> TodOverride = new Dictionary<string, TodValue>();
    /// <summary>
    /// Shared by all instances; lerps listed values toward TodModify before the override layer, for
    /// example blended 0.2 with a modify value of 0.6 at factor 0.5 gives 0.4.
    /// </summary>
    [Range(0f, 1f)]
    public static float ModifyFactor = 0f;
    [HideInInspector]
    public static Dictionary<string, TodValue> TodModify = new Dictionary<string, TodValue>();

    #region Initialization
    private void GetMaterialPropertyNameIds() {
        _HorizonColorId = Shader.PropertyToID("_HorizonColor");
        _ZenithColorId = Shader.PropertyToID("_ZenithColor");
        _ShadowColorId = Shader.PropertyToID("_CloudShadowColor");
    }

    /// <summary>
    /// Runs in the editor too because of ExecuteInEditMode, so the property IDs exist before Start
    /// calls SyncScene.
    /// </summary>
    private void Awake() {
        instance = this;
        GetMaterialPropertyNameIds();
    }
    #endregion

    #region Synchronization
    /// <summary>
    /// Each sync method reads one named value from CurrentTod and writes it to a scene object; the
    /// Get*Of lookups throw if the name is missing, which ValidateTod prevents.
    /// </summary>
    void SunColorSync() {
        sun.color = CurrentTod.GetColorOf("Sun Color");
    }

    void SunDirectionSync() {
        // The stored Vector3 is used as Euler angles in degrees.
        sun.transform.localRotation = Quaternion.Euler(CurrentTod.GetVec3Of("Sun Direction"));
    }

    void HorizonColorSync() {
        SkyboxMat.SetColor(_HorizonColorId, CurrentTod.GetColorOf("Horizon Color"));
    }

    void ZenithColorSync() {
        SkyboxMat.SetColor(_ZenithColorId, CurrentTod.GetColorOf("Zenith Color"));
    }
    
    void FogColorSync() {
        fogVolume.FogMainColor = CurrentTod.GetColorOf("Fog Color");
    }

    void FogInscatteringSync() {
        fogVolume.InscatteringColor = CurrentTod.GetColorOf("Fog Inscattering");
    }

    void CloudColorSync() {
        SkyboxMat.SetColor(_ShadowColorId, CurrentTod.GetColorOf("Cloud Color"));
    }

    void MoonColorSync() {
        Moon.color = CurrentTod.GetColorOf("Moon Color");
    }

    void PlanetLightDirectionSync() {
        PlanetLight.transform.localRotation = Quaternion.Euler(CurrentTod.GetVec3Of("Planet Light Direction"));
    }

    void PlanetLightColorSync() {
        PlanetLight.color = CurrentTod.GetColorOf("Planet Light Color");
    }

    void AmbientColorSync() {
        // Color times a float scales all four channels, so (0.3, 0.3, 0.3, 1) becomes (0.6, 0.6,
        // 0.6, 2) before being set globally.
        Color c = CurrentTod.GetColorOf("Ambient Color") * 2;
        Shader.SetGlobalColor("GlobalAmbientColor", c);
    }
    #endregion

    #region Setting References
    /// <summary>
    /// Without force this is a no-op once the list has entries, so repeated SyncScene calls don't
    /// add duplicates; with force the list is cleared and rebuilt. Link names here define the set
    /// of values every preset must carry.
    /// </summary>
    public void BuildReferences(bool force = false) {
        if (!force && ValueLinkEntries.Count() != 0) { return; }
        if (force) { ValueLinkEntries.Clear(); }
        
        ValueLinkEntries.Add(new ValueLink("Sun Color", LINKTYPE.COLOR, SunColorSync));
        ValueLinkEntries.Add(new ValueLink("Sun Direction", LINKTYPE.VECTOR3, SunDirectionSync));

        ValueLinkEntries.Add(new ValueLink("Horizon Color", LINKTYPE.COLOR, HorizonColorSync));
        ValueLinkEntries.Add(new ValueLink("Zenith Color", LINKTYPE.COLOR, ZenithColorSync));

        ValueLinkEntries.Add(new ValueLink("Fog Color", LINKTYPE.COLOR, FogColorSync));
        ValueLinkEntries.Add(new ValueLink("Fog Inscattering", LINKTYPE.COLOR, FogInscatteringSync));

        ValueLinkEntries.Add(new ValueLink("Cloud Color", LINKTYPE.COLOR, CloudColorSync));

        ValueLinkEntries.Add(new ValueLink("Moon Color", LINKTYPE.COLOR, MoonColorSync));

        ValueLinkEntries.Add(new ValueLink("Planet Light Direction", LINKTYPE.VECTOR3, PlanetLightDirectionSync));
        ValueLinkEntries.Add(new ValueLink("Planet Light Color", LINKTYPE.COLOR, PlanetLightColorSync));

        ValueLinkEntries.Add(new ValueLink("Ambient Color", LINKTYPE.COLOR, AmbientColorSync));
        // Validation runs after every link is added, so presets are checked against the full set.
        ValidateAllTods();
    }

    /// <summary>
    /// Expects TodEntries sorted by time; a match at index 0 wraps to the last entry, and a time past
    /// every entry leaves LatestTod unchanged.
    /// </summary>
    public void InitLatestTod() {
        // For example, with entries at 0.25, 0.5 and 0.75 and a current time of 0.6, the first
        // later entry is at index 2, so LatestTod becomes the entry at 0.5.
        for (int i = 0; i < TodEntries.Count; i++) {
            if (CurrentTod.time < TodEntries[i].time) {
                LatestTod = TodEntries[i == 0 ? TodEntries.Count - 1 : i - 1].name;
                break;
            }
        }
    }
    #endregion

    #region Validation
    /// <summary>
    /// Linear search by link name; returns false for an empty link list.
    /// </summary>
    private bool CheckForVL(string str) {
        foreach (ValueLink vl in ValueLinkEntries) {
            if (vl.name == str) { return true; }
        }

        return false;
    }
    /// <summary>
    /// Adds a default value (0, zero vector, black) for each link the preset lacks and then drops
    /// values whose name matches no link. Entries to drop are gathered first because removing from
    /// TodValues inside its own foreach would throw.
    /// </summary>
    private void ValidateTod(TimeOfDay tod) {
        foreach (ValueLink vl in ValueLinkEntries) {
            // This lookup builds the preset's dictionary from the list as it was before any
            // additions, leaving the cache stale until ClearAllDictionaries runs.
            if (tod.GetTodValueOf(vl.name) == null) {
                tod.TodValues.Add(new TodValue(vl.name, vl.LinkType));
            }
        }
        List<TodValue> ErrorEntry = new List<TodValue>();
        foreach (TodValue t in tod.TodValues) {
            if (!CheckForVL(t.LinkName)) {
                ErrorEntry.Add(t);
            }
        }
        foreach (TodValue t in ErrorEntry) {
            tod.TodValues.Remove(t);
        }
    }
    private void ValidateAllTods() { 
        ValidateTod(CurrentTod);
        foreach (TimeOfDay tod in TodEntries) {
            ValidateTod(tod);
        }
        // Empties the caches built during validation so the next lookup rebuilds them including
        // the newly added values.
        ClearAllDictionaries();
    }
    #endregion

    /// <summary>
    /// Out-of-range input is clamped, so 1.4 becomes 1 and -0.2 becomes 0, then the blend is
    /// recomputed before the scene is pushed.
    /// </summary>
    public void SetTime(float time) {
        float t;
        if (time > 1.0f) { t = 1.0f; }
        else if (time < 0.0f) { t = 0.0f; }
        else { t = time; }
        CurrentTod.time = t;
        UpdateCurrentTod();
        SyncScene();
    }

    /// <summary>
    /// Lazily builds the links, then runs every sync action in the order they were added.
    /// </summary>
    public void SyncScene() {
        BuildReferences();
        foreach(ValueLink vl in ValueLinkEntries) {
            vl.Sync();
        }
    }

    #region Blending
    /// <summary>
    /// With no presets it returns and leaves CurrentTod untouched. The nearest preset is found by
    /// plain absolute difference without wrapping, and on a tie the first entry in list order is
    /// kept because the comparison is strict.
    /// </summary>
    public void UpdateCurrentTod() {

        if (TodEntries.Count == 0) { return; }
        float t = CurrentTod.time;
        TimeOfDay tod = null;
        float closestDelta = float.MaxValue;

        foreach (TimeOfDay entry in TodEntries) {
            float currentDelta = Mathf.Abs(t - entry.time);
            if (currentDelta < closestDelta) {
                closestDelta = currentDelta;
                tod = entry;
            }
        }

        TimeOfDay tod2 = null;
        bool loopedBackwards = false;
        bool loopedForwards = false;
        // A time after the nearest preset pairs it with the next entry, otherwise (including an
        // exact match) with the previous one; stepping off either end of the list wraps and sets a
        // loop flag, which assumes TodEntries is sorted by time.
        if (t - tod.time > 0) {
            int index = TodEntries.IndexOf(tod) + 1;
            if (index >= TodEntries.Count) {
                loopedForwards = true;
                index = 0;
            }
            tod2 = TodEntries[index];
        }
        else {
            int index = TodEntries.IndexOf(tod) - 1;
            if (index < 0) {
                loopedBackwards = true;
                index = TodEntries.Count - 1;
            }
            tod2 = TodEntries[index];
        }

        // LatestTod is the earlier of the two by time, counting across midnight when the pair
        // wraps.
        if ((tod.time < tod2.time) != (loopedForwards || loopedBackwards)) { LatestTod = tod.name; }
        else { LatestTod = tod2.name; }

        // The ratio is the distance to the nearest preset over the span to its partner. Entries
        // 0.2 and 0.6 at t = 0.3 give 0.1 / (0.1 + 0.3) = 0.25; a forward wrap shifts the partner
        // by +1 (entries 0.1, 0.9 at t = 0.95 give 0.05 / (0.05 + 0.15) = 0.25), a backward wrap
        // by -1 (t = 0.05 uses 0.9 - 1 = -0.1, again 0.25).
        float ratio;
        if(!loopedForwards && !loopedBackwards) {
            ratio = Mathf.Abs(t - tod.time) / (Mathf.Abs(t - tod.time) + Mathf.Abs(t - tod2.time));
        }
        else if (loopedForwards) {
            ratio = Mathf.Abs(t - tod.time) / (Mathf.Abs(t - tod.time) + Mathf.Abs(t - (tod2.time + 1)));
        }
        else {
            ratio = Mathf.Abs(t - tod.time) / (Mathf.Abs(t - tod.time) + Mathf.Abs(t - (tod2.time - 1)));
        }

        CurrentTod.name = "Blended Time";
        CurrentTod.time = t;

        // All three slots are blended for every value regardless of LinkType; the sync methods
        // read only the slot they need.
        foreach (TodValue tv in CurrentTod.TodValues) {
            string s = tv.LinkName;
            // GetFloatOf and its siblings use the dictionary indexer, so both presets must hold
            // every name in CurrentTod, which ValidateAllTods guarantees.
            CurrentTod.GetTodValueOf(s).FloatVal = Mathf.Lerp(tod.GetFloatOf(s), tod2.GetFloatOf(s), ratio);
            CurrentTod.GetTodValueOf(s).Vec3Val = Vector3.Lerp(tod.GetVec3Of(s), tod2.GetVec3Of(s), ratio);
            CurrentTod.GetTodValueOf(s).ColVal = Color.Lerp(tod.GetColorOf(s), tod2.GetColorOf(s), ratio);

            if(ModifyFactor > 0 && TodModify.ContainsKey(s)) {
                CurrentTod.GetTodValueOf(s).FloatVal = Mathf.Lerp(CurrentTod.GetTodValueOf(s).FloatVal, TodModify[s].FloatVal, ModifyFactor);
                CurrentTod.GetTodValueOf(s).Vec3Val = Vector3.Lerp(CurrentTod.GetTodValueOf(s).Vec3Val, TodModify[s].Vec3Val, ModifyFactor);
                CurrentTod.GetTodValueOf(s).ColVal = Color.Lerp(CurrentTod.GetTodValueOf(s).ColVal, TodModify[s].ColVal, ModifyFactor);
            }

            if(OverrideFactor > 0 && TodOverride.ContainsKey(s)) {
                CurrentTod.GetTodValueOf(s).FloatVal = Mathf.Lerp(CurrentTod.GetTodValueOf(s).FloatVal, TodOverride[s].FloatVal, OverrideFactor);
                CurrentTod.GetTodValueOf(s).Vec3Val = Vector3.Lerp(CurrentTod.GetTodValueOf(s).Vec3Val, TodOverride[s].Vec3Val, OverrideFactor);
                CurrentTod.GetTodValueOf(s).ColVal = Color.Lerp(CurrentTod.GetTodValueOf(s).ColVal, TodOverride[s].ColVal, OverrideFactor);
            }
        }       
    }
    /// <summary>
    /// The loop keeps going after a match, so with duplicate names the last one wins; returns null
    /// when none match.
    /// </summary>
    private TimeOfDay GetTodWithSameName() {
        TimeOfDay tod = null;
        foreach(TimeOfDay entry in TodEntries) { 
            if(CurrentTod.name == entry.name) { tod = entry; }
        }
        return tod;
    }
    /// <summary>
    /// Uses exact float equality; like the name search, the last match wins and null means none.
    /// </summary>
    private TimeOfDay GetTodWithSameTime() {
        TimeOfDay tod = null;
        foreach (TimeOfDay entry in TodEntries) {
            if (CurrentTod.time == entry.time) { tod = entry; }
        }
        return tod;
    }
    #endregion

    public void SaveTod() {
    }

    public void RemoveTod(TimeOfDay tod) {
        ClearAllDictionaries();
    }

    /// <summary>
    /// Unity calls this when the component is first added or reset from the inspector, replacing
    /// all presets with empty ones.
    /// </summary>
    private void Reset() {
        CurrentTod = new TimeOfDay("New Tod", 0f, new List<TodValue>());
        TodEntries = new List<TimeOfDay>();
        LatestTod = "None";
    }

    private void Start() {
        // The weather color is set to white before the first scene sync.
        Shader.SetGlobalColor("_WeatherColor", Color.white);
        SyncScene();
    }

    /// <summary>
    /// Empty caches are rebuilt on the next Get*Of call, so this is needed after any change to a
    /// preset's TodValues.
    /// </summary>
    public void ClearAllDictionaries() { 
        CurrentTod.ClearDictionary();
        foreach(TimeOfDay tod in TodEntries) {
            tod.ClearDictionary();
        }
    }
}

namespace IxviVel {
    /// <summary>
    /// Serializable so Unity saves its name, clamped time, value list and foldout state; lookups go
    /// through a name-keyed cache that is rebuilt from TodValues whenever it is null or empty.
    /// </summary>
    [Serializable]
    public class TimeOfDay {
        public string name;
        [SerializeField] private float _time;
        public List<TodValue> TodValues = new List<TodValue>();
        public bool foldout = true;

        private Dictionary<string, TodValue> TodValueDict = new Dictionary<string, TodValue>();

        /// <summary>
        /// Each incoming value is copied into a new TodValue, so the new preset doesn't share
        /// entries with the source list.
        /// </summary>
        public TimeOfDay(string n, float t, List<TodValue> tvs) {
            name = n;
            time = t;
            foreach (TodValue tv in tvs) {
                TodValues.Add(new TodValue(tv.LinkName, tv.LinkType, tv.FloatVal, tv.Vec3Val, tv.ColVal));
            }
        }

        /// <summary>
        /// Clamps into 0..1, so 1.3 is stored as 1 and -0.5 as 0.
        /// </summary>
        public float time {
            get { return _time; }
            set {
                if (value < 0) { _time = 0; }
                else if (value > 1) { _time = 1; }
                else { _time = value; }
            }
        }

        /// <summary>
        /// An empty cache counts as not built, so the next lookup repopulates it.
        /// </summary>
        public void ClearDictionary() {
            if (TodValueDict != null) { TodValueDict.Clear(); }
            else { TodValueDict = new Dictionary<string, TodValue>(); }
        }
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so LinkName must be unique within TodValues.
        /// </summary>
        public void GenerateDictionary() {
            ClearDictionary();
            for (int i = 0; i < TodValues.Count; i++) {
                TodValueDict.Add(TodValues[i].LinkName, TodValues[i]);
            }
        }

        /// <summary>
        /// The Get*Of methods throw KeyNotFoundException for an unknown name, and with an empty
        /// TodValues the cache stays empty and is regenerated on every call.
        /// </summary>
        public float GetFloatOf(string tvn) {
            if (TodValueDict == null || TodValueDict.Count == 0) { GenerateDictionary(); }
            return TodValueDict[tvn].FloatVal;
        }
        public Vector3 GetVec3Of(string tvn) {
            if (TodValueDict == null || TodValueDict.Count == 0) { GenerateDictionary(); }
            return TodValueDict[tvn].Vec3Val;
        }
        public Color GetColorOf(string tvn) {
            if (TodValueDict == null || TodValueDict.Count == 0) { GenerateDictionary(); }
            return TodValueDict[tvn].ColVal;
        }
        /// <summary>
        /// Unlike the typed getters, this returns null for an unknown name, which ValidateTod uses
        /// to detect missing values.
        /// </summary>
        public TodValue GetTodValueOf(string tvn) {
            if (TodValueDict == null || TodValueDict.Count == 0) { GenerateDictionary(); }
            TodValue tv;
            return TodValueDict.TryGetValue(tvn, out tv) ? tv : null;
        }
    }

    /// <summary>
    /// One named preset value with float, vector and color slots; LinkType marks which slot the
    /// matching sync method reads.
    /// </summary>
    [Serializable]
    public class TodValue {
        public string LinkName;
        public LINKTYPE LinkType;
        public float FloatVal;
        public Vector3 Vec3Val;
        public Color ColVal;

        /// <summary>
        /// Vector3 and Color are structs, so the stored values are independent of the caller's.
        /// </summary>
        public TodValue (string linkName, LINKTYPE linktype, float f, Vector3 v3, Color col) {
            LinkName = linkName;
            LinkType = linktype;
            FloatVal = f;
            Vec3Val = new Vector3(v3.x, v3.y, v3.z);
            ColVal = new Color(col.r, col.g, col.b, col.a);
        }

        /// <summary>
        /// Default used when validation adds a missing value: zero float, zero vector and opaque
        /// black.
        /// </summary>
        public TodValue(string linkName, LINKTYPE linktype) {
            LinkName = linkName;
            LinkType = linktype;
            FloatVal = 0f;
            Vec3Val = Vector3.zero;
            ColVal = Color.black; 
        }
    }
    
    /// <summary>
    /// Binds a link name and value type to the action that pushes that value from CurrentTod into
    /// the scene.
    /// </summary>
    public class ValueLink {
        public string name;
        public GameObject go;
        public LINKTYPE LinkType;
        public Action Sync;

        public ValueLink(string Name, LINKTYPE type, Action syncFunc) {
            name = Name;
            LinkType = type;
            Sync = syncFunc;
        }
    }
}
