/*
 * Holds references to a pie slice's fruit container, images and touch object.
 */
using UnityEngine;

namespace Elnetec
{
    public class BakingPieSlice : RectTransformMonoBehaviour
    {
        public RectTransform FruitPieceContainer;
        public GameObject FullImage;
        public GameObject FrontImage;
        public GameObject Touch;
    }
}
