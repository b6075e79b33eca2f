/*
 * Holds only Inspector fields for building an assembled object from a design sprite: the design
 * and its visibility, the part and object prefabs, UI references, platform height and part scale.
 * Because of ExecuteInEditMode, Unity also runs it outside Play mode.
 */
namespace Elnetec {
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class AssembledObjectMaker : MonoBehaviour {

  public int OnEditorUpdateFrequency = 100;

  [Header("Design")]
  public Sprite DesignSprite;
  public float DesignScale = 1;
  public enum Transparency { Hidden, Transparent, Opaque }

  [Header("Transparency")]
  public Transparency TransparencyMode;

  [Header("Prefabs")]
  public GameObject AssembledPartPrefab;
  public GameObject AssembledObjectPrefab;

  [Header("UI")]
  public Image ImageForDesign;
  public GameObject CreateAssembledObjectMessage;
  public GameObject TooManyAssembledObjectMessage;
  public GameObject DragPartsIntoTheSceneMessage;
  public RectTransform Background;
  public RectTransform Platform;
  public RectTransform Design;
  public RectTransform AssembledObjectContainer;

  [Header("Platform")]
  public float PlatformHeight = 150;

  /// <summary>
  /// Same 0.1 to 3 bound as AssembledObject.PartScale.
  /// </summary>
  [Header("Part Scale")]
  [Range(0.1f, 3f)]
  public float PartScale = 0.5f;
}
}  // namespace
