/*
 * One piece of an assembled object, drawn by the Image on its own GameObject. The Image is looked
 * up once and cached, and the properties pass enabled, colour and sprite through to it.
 * AdjustSizeToImage sizes the rect from the sprite's bounds. Awake resets the transform so that
 * only Z rotation and a horizontal mirror remain.
 */
namespace Elnetec {
using UnityEngine;

[SelectionBase]
public class AssembledPart : RectTransformMonoBehaviour {
  public enum Type {
    Normal,
    Cement
  }

  /// <summary>
  /// Sprite bounds in units are multiplied by this fixed value. A sprite imported at a different
  /// pixels-per-unit therefore gets a rect size that differs from its pixel size.
  /// </summary>
  static int ReferencePixelsPerUnit = 100;

  public PaintingType PaintingType;
  public Type PartType;
  public bool AutoPlaceWhenLevelStarts;
  public bool Mirrored = false;

  public int Level = 1;

  public enum Sound { Generic, Brick, Door, Window, Plank, RoofTile, Soft, Hard, Paper };
  public Sound SoundType;

  public Sprite CanvasSprite;
  public Sprite OverlaySprite;
  public Sprite[] CementSprites;

  private UnityEngine.UI.Image image;

  UnityEngine.UI.Image Image {
    get {
      if (image == null) {
        image = GetComponent<UnityEngine.UI.Image>();
      }
      return image;
    }
  }

  public bool ImageEnabled {
    get {
      return Image.enabled;
    }
    set {
      Image.enabled = value;
    }
  }

  public Color ImageColor {
    get {
      return Image.color;
    }
    set {
      Image.color = value;
    }
  }

  public Sprite Sprite {
    get {
      return Image.sprite;
    }
    set {
      Image.sprite = value;
    }
  }

  public string Identifier {
    get {
      return Sprite.name;
    }
  }

  public void AdjustSizeToImage(float scale) {
    var image = GetComponent<UnityEngine.UI.Image>();
    // Leaves the size unchanged when there is no Image or it has no sprite.
    if (!image || !image.sprite) {
      return;
    }

    var sprite = image.sprite;

    float widthInUnits = sprite.bounds.size.x;
    float heightInUnits = sprite.bounds.size.y;

    // For example, 1.5×0.8 unit bounds give 150×80 pixels, and scale 0.5 then sets a 75×40 rect.
    float widthInPixels = widthInUnits * ReferencePixelsPerUnit;
    float heightInPixels = heightInUnits * ReferencePixelsPerUnit;

    SetRectTransformWidth(widthInPixels * scale);
    SetRectTransformHeight(heightInPixels * scale);
  }

  void Awake() {
    LimitScaleAndRotation();
  }

  public void LimitScaleAndRotation() {
    // Any other scale is discarded: X becomes -1 when Mirrored, otherwise 1. Rotation about X and
    // Y is zeroed, and Z is kept.
    transform.localScale   = new Vector3(Mirrored ? -1 : 1, 1, 1);
    transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
  }
}
}
