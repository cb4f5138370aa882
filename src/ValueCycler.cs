/*
 * Drives one property from the time of day each frame: a light's intensity, an audio source's
 * volume, whether the child objects are active, or a max factor on ModifyTodWhileNear or Storm.
 * Update evaluates the chosen curve at TimeCycler.DayTime, remaps it between MinValue and
 * MaxValue, and writes it to the target picked by valueType. Start looks up the components and
 * records their initial state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ValueCycler : MonoBehaviour
{
    public ValueType valueType;
    public CurveType curveType;

    public float MinValue;
    public float MaxValue = 1f;

    public AnimationCurve CustomCycle;

    TimeCycler time;

    Light _light;
    AudioSource _audioSource;
    DeactivateAtDistance _deactAtDist;

    ModifyTodWhileNear modTod;
    Storm stormController;

    bool m_audioSourceEnabled;
    bool m_lightEnabled;

    /// <summary>
    /// Caches the enabled state so the component is written only when it changes. Start seeds the
    /// cache from the current state so the first comparison is correct.
    /// </summary>
    bool audioSourceEnabled
    {
        get {
            return m_audioSourceEnabled;

        }
        set {
            if(value == m_audioSourceEnabled) {
                return;
            }
            m_audioSourceEnabled = value;
            _audioSource.enabled = m_audioSourceEnabled;
        }
    }
    bool lightEnabled
    {
        get {
            return m_lightEnabled;
        }
        set {
            if(value == m_lightEnabled) {
                return;
            }
            m_lightEnabled = value;
            _light.enabled = m_lightEnabled;
        }
    }

    /// <summary>
    /// Filled once in Start from the direct children, so children added later are not toggled.
    /// </summary>
    List<GameObject> _children = new List<GameObject>();
    bool childrenActive = true;


    void Start()
    {
        _light = GetComponent<Light>();
        if(valueType == ValueType.LightIntensity) {
            lightEnabled = _light.enabled;
        }

        _audioSource = GetComponent<AudioSource>();
        modTod = GetComponent<ModifyTodWhileNear>();
        stormController = GetComponent<Storm>();


        if(valueType == ValueType.AudioSourceVolume) {
            audioSourceEnabled = _audioSource.enabled;
        }

        if(valueType == ValueType.ChildrenActive) {
            foreach(Transform child in transform) {
                _children.Add(child.gameObject);
            }
            _deactAtDist = GetComponent<DeactivateAtDistance>();
        }
    }

    void Update()
    {

        // Stays 0 before the remap if curveType matches none of the cases.
        float factor = 0f;
        if(curveType == CurveType.Custom) {
            factor = CustomCycle.Evaluate(TimeCycler.DayTime);
        } else if(curveType == CurveType.Day) {
            // Day and Night share the DayCurve of the TimeCycler instance; Night uses its
            // complement.
            factor = TimeCycler.GetDayCurve().Evaluate(TimeCycler.DayTime);
        } else if(curveType == CurveType.Night) {
            factor = Mathf.Abs(1f - TimeCycler.GetDayCurve().Evaluate(TimeCycler.DayTime));
        }

        factor = factor.Remap(0f, 1f, MinValue, MaxValue);

        if(valueType == ValueType.AudioSourceVolume) {
            _audioSource.volume = factor;
            // Only a remapped value of exactly 0 switches the component off.
            audioSourceEnabled = (factor == 0f) ? false : true;
        } else if(valueType == ValueType.LightIntensity) {
            _light.intensity = factor;
            lightEnabled = (factor == 0f) ? false : true;
        } else if(valueType == ValueType.ChildrenActive) {
            if(factor == 0f) {
                DeactivateChildren();
            } else {
                ActivateChildren();
            }
        } else if(valueType == ValueType.TodModifyMaxFactor) {
            // Writes to the component found on this same object in Start; StormMaxFactor does the
            // same with Storm.
            modTod.maxFactor = factor;
        } else if (valueType == ValueType.StormMaxFactor) {
            stormController.maxModifyTodFactor = factor;
        }
    }

    private void DeactivateChildren()
    {
        // The early return keeps SetActive calls to real transitions. DeactivateAtDistance is
        // switched off with the children and back on in ActivateChildren.
        if(!childrenActive) return;
        if(_deactAtDist != null) {
            _deactAtDist.enabled = false;
        }
        foreach(GameObject child in _children) {
            child.SetActive(false);
        }
        childrenActive = false;
    }

    private void ActivateChildren()
    {
        if(childrenActive) return;
        if(_deactAtDist != null) {
            _deactAtDist.enabled = true;
        }
        foreach(GameObject child in _children) {
            child.SetActive(true);
        }
        childrenActive = true;
    }

    public enum CurveType
    {
        Custom, Day, Night
    }

    public enum ValueType
    {
        AudioSourceVolume, LightIntensity, ChildrenActive, TodModifyMaxFactor, StormMaxFactor
    }
}
