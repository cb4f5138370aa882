/*
 * Fires random lightning at a rate set by ThunderAmount. Each frame a random roll may play thunder
 * and briefly turn on the first object of a random couplet. The second object may then flash once
 * after a short random delay. SetThunderAmount changes the rate through the last-awoken instance.
 */
using Quarirex;
using System;
using UnityEngine;

public class ThunderController : MonoBehaviour
{
  [Serializable]
  public class LightningCouplet
  {
    public GameObject Lightning1;
    public GameObject Lightning2;
  }
  float FlashDuration = 0.1f;
  public float ThunderAmount;
  public LightningCouplet[] Lightnings;

  static ThunderController instance;
  void Awake()
  {
    instance = this;
  }

  void Update()
  {
    if (ThunderAmount == 0) return;
    float asdfasdf = UnityEngine.Random.Range(0f, 100f);
    // The roll hits when it falls within ThunderAmount * deltaTime of 50. For example, an amount
    // of 5 at 60 fps gives about a 0.17% chance per frame, or roughly 0.1 flashes a second.
    if (Mathf.Abs(asdfasdf - 50) < ThunderAmount * Time.deltaTime)
    {
      Flash();
    }
  }

  void Flash()
  {
    int randomIndex = UnityEngine.Random.Range(0, Lightnings.Length);
    AudioManager.Play("Thunder", Player.position);
    Lightnings[randomIndex].Lightning1.SetActive(true);
    EsInvoke.ScaledInvoke(() => {
      Reflash(Lightnings[randomIndex]);
    }, FlashDuration);
  }

  void Reflash(LightningCouplet couplet)
  {
    couplet.Lightning1.SetActive(false);
    // Half the time there is no second flash.
    if (UnityEngine.Random.Range(0, 2) == 0) return;
    // The second flash begins 0.01 to 1 second after the first ends and lasts FlashDuration.
    float delay = UnityEngine.Random.Range(0.01f, 1f);
    EsInvoke.ScaledInvoke(() => {
      couplet.Lightning2.SetActive(true);
    }, delay);
    EsInvoke.ScaledInvoke(() => {
      couplet.Lightning2.SetActive(false);
    }, delay + FlashDuration);

  }

  public static void SetThunderAmount(float amount)
  {
    instance.ThunderAmount = amount;
  }
}
