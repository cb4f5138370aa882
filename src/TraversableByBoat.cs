/*
 * Keeps every wall in a static list so boat code can hide or show all of them at once. Destroyed
 * entries are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraversableByBoat : MonoBehaviour {
  static List<TraversableByBoat> Traversables = new List<TraversableByBoat>();

  public static void DisableWalls()
  {
    foreach(TraversableByBoat tbb in Traversables)
    {
      if(tbb != null)
        tbb.gameObject.SetActive(false);
    }
  }

  public static void EnableWalls()
  {
    foreach(TraversableByBoat tbb in Traversables)
    {
      if(tbb != null)
        tbb.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// An object joins the list only once Start has run, so one that was never active is never
  /// toggled.
  /// </summary>
  void Start()
  {
    Traversables.Add(this);
  }
}
