/*
 * Replaces the current scene with the scene named "IAPTest".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Elnetec
{
    public class IAPTestButton : MonoBehaviour
    {
        public void LoadIAPTestScene()
        {
            SceneManager.LoadScene("IAPTest");
        }
    }
}
