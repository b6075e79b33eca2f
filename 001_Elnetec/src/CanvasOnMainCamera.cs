/*
 * Sets the attached Canvas's worldCamera to Camera.main once, in Awake.
 */
using UnityEngine;

namespace Elnetec
{
    public class CanvasOnMainCamera : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<Canvas>().worldCamera = Camera.main;
        }
    }
}
