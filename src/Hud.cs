/*
 * Drives the full-screen fader Image, either tweening or cutting its color. It raises the static
 * OnFadeIn and OnFadeOut events when a fade targets clear or black.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Tweener;
using TMPro;

public class Hud : MonoBehaviour
{
    public GameObject Crosshair;
    public GameObject CrosshairEnabler;
    public Image fader;
    public EffectPuck EffectPuck;

    public static System.Action OnFadeIn;
    public static System.Action OnFadeOut;
    
    public void Fade(Color startCol, Color endCol, float length, bool checkLLMusicZone = true)
    {
        // A fade that ends mostly opaque blocks interaction for its length; the lock is lifted
        // afterwards only if EsInput.PlayerLock is not set.
        if(endCol.a > 0.5f)
        {
            InteractHandler.InteractionLock = true;
            EsInvoke.Invoke(DelayedTurnOffInteractionLock, length);
        }

        // Unscaled updates keep the fade running while game time is paused or slowed.
        TweenManager.Add(new Tween("fader", fader, 
            c => { fader.color = c; }, startCol, endCol, length, Tween.LerpType.Hermite) { updateType = Tween.UpdateType.unscaled });
        
        // The events fire when the fade starts, not when it ends, and only for exact Color.clear
        // or Color.black targets.
        if (checkLLMusicZone)
        {
            if(endCol == Color.clear)
            {
                OnFadeIn?.Invoke();
            }
            if(endCol == Color.black)
            {
                OnFadeOut?.Invoke();
            }
        }
    }

	private void DelayedTurnOffInteractionLock()
	{
        if(!EsInput.PlayerLock)
		{
            InteractHandler.InteractionLock = false;
        }
	}

    public void CutToBlack(bool checkLLMusicZone = true)
    {
        fader.color = Color.black;

        if(checkLLMusicZone)
        {
            OnFadeOut();
        }
    }
    
    public void CutToClear(bool checkLLMusicZone = true)
    {
        fader.color = Color.clear;

        if (checkLLMusicZone)
        {
            OnFadeIn();
        }
    }
}
