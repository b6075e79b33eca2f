/*
 * Declares a serializable UnityEvent that carries a DragAndDropRectTransform, so inspector
 * listeners can receive it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Elnetec
{
    [System.Serializable]
    public class DragAndDropRectTransformEvent : UnityEvent<DragAndDropRectTransform> { }
}
