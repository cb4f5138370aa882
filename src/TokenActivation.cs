/*
 * Shows or hides GameObjectToActivate from a saved boolean token, and a leading '!' inverts the
 * result. Each instance joins a static list in Awake so RefreshAll can re-check them all. Each
 * also re-checks when enabled and after a game load.
 */
using System.Collections.Generic;
using UnityEngine;

public class TokenActivation : MonoBehaviour {

  public string Token;
  public GameObject GameObjectToActivate;

  static List<TokenActivation> tokenActivators = new List<TokenActivation>();
  #region Setup
  public static void RefreshAll() {
    int currentCount = tokenActivators.Count;
    for(int i = 0; i < tokenActivators.Count; i++) {
      // An OnLoad that activates objects can register new instances mid-pass; when the count
      // changes, the pass restarts from the beginning.
      if(currentCount != tokenActivators.Count) {
        RefreshAll();
        return;
      }
      tokenActivators[i].OnLoad();
    }
  }

  void Awake() {
    tokenActivators.Add(this);
    SaveLoad.OnLoadGame += OnLoad;
  }

  void OnDestroy() {
    tokenActivators.Remove(this);
    SaveLoad.OnLoadGame -= OnLoad;
  }

  void OnEnable() {
    OnLoad();
  }

  void OnLoad() {
    // Token must be non-empty, since its first character is read.
    if(Token[0] == '!') {
      GameObjectToActivate.SetActive(!Tokens.GetBool(Token.Remove(0, 1)));
    } else {
      GameObjectToActivate.gameObject.SetActive(Tokens.GetBool(Token));
    }
  }
  #endregion
}
