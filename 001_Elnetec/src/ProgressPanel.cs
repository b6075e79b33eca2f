using UnityEngine;

namespace Elnetec
{
    /// <summary>
    /// A bar whose Fill is as wide as Progress (0..1) of the panel. Fill's pivot decides which
    /// side it grows from.
    /// </summary>
    public class ProgressPanel : RectTransformMonoBehaviour
    {
        public RectTransform Fill;

        float progress;

        public float Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = Mathf.Clamp01(value);
                Fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width * progress);
            }
        }
    }
}
