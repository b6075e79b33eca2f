/*
 * Deactivates its object in Awake when that object belongs to a scene other than the active one,
 * for example a scene loaded additively.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Elnetec
{
    public class DeactivateObjectIfNotInActiveScene : MonoBehaviour
    {
        void Awake()
        {
            if (gameObject.scene != SceneManager.GetActiveScene())
            {
                gameObject.SetActive(false);
            }
        }
    }
}
