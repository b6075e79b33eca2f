/*
 * Marks its GameObject to survive scene loads, once, in Awake.
 */
using UnityEngine;

namespace Elnetec
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        void Awake()
        {
            Object.DontDestroyOnLoad(gameObject);
        }
    }
}
