namespace Elnetec {
using UnityEngine;

/// <summary>
/// For objects that have multiple prefab variants, attach this structure to a prefab, and define the
/// variants in the prefab variants field.
/// </summary>
[System.Serializable]
public class PrefabVariant {
  /// <summary>
  /// Name for a prefab variant, for example Variant A, Chicken, Red, Square etc.
  /// </summary>
  public string Variant;

  /// <summary>
  /// Prefab for this variant.
  /// </summary>
  public GameObject Prefab;
}
}
