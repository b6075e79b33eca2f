/*
 * Reveals a line by setting its Mask width to Progress times the width measured at Awake; for
 * example, 0.25 of 400 gives 100. The line starts at zero width.
 */
using System;
using UnityEngine;

namespace Elnetec
{
    public class CrossingPaintingLine : RectTransformMonoBehaviour
    {
        public GameObject Splash;
        public RectTransform Mask;

        float fullMaskWidth;

        float _Progress;
        public float Progress
        {
            get { return _Progress; }
            set
            {
                _Progress = value;
                Mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _Progress * fullMaskWidth);
            }
        }

        void Awake()
        {
            fullMaskWidth = Mask.rect.width;
            Progress = 0f;
        }
    }
}
