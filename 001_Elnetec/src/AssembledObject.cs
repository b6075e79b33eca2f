/*
 * A UI object whose parts are the AssembledPart components below it. It can resize its Normal
 * parts to match their sprites at a shared scale, and in the editor it can outline a rectangle
 * where parts appear.
 */
namespace Elnetec {
using UnityEngine;

public class AssembledObject : RectTransformMonoBehaviour {
  public bool UsePartAppearArea = false;
  public Rect PartAppearArea;

  [Range(0.1f, 3f)]
  public float PartScale = 0.5f;

  /// <summary>
  /// Cement parts keep their current size. A Normal part with a 2×1 unit sprite at PartScale 0.5
  /// becomes a 100×50 rect.
  /// </summary>
  public void AdjustPartSizes() {
    foreach (var part in GetParts()) {
      if (part.PartType == AssembledPart.Type.Normal) {
        part.AdjustSizeToImage(PartScale);
      }
    }
  }

  public AssembledPart[] GetParts() {
    // Passing true also returns parts on inactive GameObjects.
    return GetComponentsInChildren<AssembledPart>(true);
  }

  void OnDrawGizmosSelected() {
    if (UsePartAppearArea) {
      Gizmos.color = Color.yellow;
      // The rectangle is in this object's local space, so TransformPoint makes the outline follow
      // its position, rotation and scale. The four lines draw the bottom, left, right and top
      // edges.
      Gizmos.DrawLine(transform.TransformPoint(new Vector2(PartAppearArea.xMin, PartAppearArea.yMin)), transform.TransformPoint(new Vector2(PartAppearArea.xMax, PartAppearArea.yMin)));
      Gizmos.DrawLine(transform.TransformPoint(new Vector2(PartAppearArea.xMin, PartAppearArea.yMin)), transform.TransformPoint(new Vector2(PartAppearArea.xMin, PartAppearArea.yMax)));
      Gizmos.DrawLine(transform.TransformPoint(new Vector2(PartAppearArea.xMax, PartAppearArea.yMax)), transform.TransformPoint(new Vector2(PartAppearArea.xMax, PartAppearArea.yMin)));
      Gizmos.DrawLine(transform.TransformPoint(new Vector2(PartAppearArea.xMax, PartAppearArea.yMax)), transform.TransformPoint(new Vector2(PartAppearArea.xMin, PartAppearArea.yMax)));
    }
  }


}
}
