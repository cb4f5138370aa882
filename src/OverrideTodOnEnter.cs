using Quarirex;
using Tweener;
using System.Collections.Generic;
using UnityEngine;







[RequireComponent(typeof(BoxCollider))]
public class OverrideTodOnEnter : MonoBehaviour
{

    /// <summary>
    /// Write-only; a repeated value returns early, so a tween starts only on an enter or exit
    /// transition, not every frame. Each fade starts from the current OverrideFactor, so leaving
    /// mid-fade reverses from where it was.
    /// </summary>
    private bool Overridden
    {
        set
        {
            if(value == m_Overridden) {
                return;
            }

            if(value) {
                TimeCycler.ForceUpdateEveryFrame = true;
                // The dictionary is assigned only on entry; leaving just fades the factor to 0 and
                // leaves it in place.
                DayCycler.TodOverride = GeneratedDict;
                TweenManager.Add(new Tween("Override Tod", this, f =>
                {
                    DayCycler.OverrideFactor = f;
                }, DayCycler.OverrideFactor, 1f, FadeDuration, Tween.LerpType.Hermite)
                {
                    endAction = () =>
                    {
                        TimeCycler.ForceUpdateEveryFrame = false;
                    }
                });
            } else {
                TimeCycler.ForceUpdateEveryFrame = true;

                TweenManager.Add(new Tween("Override Tod", this, f =>
                {
                    DayCycler.OverrideFactor = f;
                }, DayCycler.OverrideFactor, 0f, FadeDuration, Tween.LerpType.Hermite)
                {
                    endAction = () =>
                    {
                        TimeCycler.ForceUpdateEveryFrame = false;
                    }
                });
            }
            m_Overridden = value;
        }
    }



    private void Awake()
    {
        boxCols = GetComponents<BoxCollider>();

        foreach(var varTod in TodOverride) {
            GeneratedDict.Add(varTod.LinkName, varTod);
        }
    }

    private void Update()
    {
        // Set when IsPointInBox reports the camera position for any of the colliders; overlapping
        // boxes count once.
        bool o = false;
        for(int i = 0; i < boxCols.Length; i++) {
            if(boxCols[i].IsPointInBox(Player.camTrans.position)) {
                o = true;
            }
        }
        Overridden = o;
    }

    private void OnDisable()
    {
        var oldDur = FadeDuration;
        // The setter below starts its tween with this 0.1-second duration, so the exit fade is
        // near-instant; the normal duration is restored one second later.
        FadeDuration = 0.1f;

        EsInvoke.Invoke(() => {
            FadeDuration = oldDur;
        }, 1f);
        Overridden = false;
    }

    public float FadeDuration = 10f;

    private Dictionary<string, IxviVel.TodValue> GeneratedDict = new Dictionary<string, IxviVel.TodValue>();

    public List<IxviVel.TodValue> TodOverride;
    BoxCollider[] boxCols;

    private bool m_Overridden = false;
}
