/*
 * Turns on every Behaviour on this GameObject, this one included, but only when its scene is the
 * active scene. In any other scene the components keep their enabled state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Elnetec
{ 
    public class EnableComponentsIfInActiveScene : MonoBehaviour
    {

        void Awake()
        {
            if (gameObject.scene == SceneManager.GetActiveScene())
            {
                var components = GetComponents<Behaviour>();
                foreach (var behaviour in components)
                {
                    behaviour.enabled = true;
                }
            }
        }
    }
}
