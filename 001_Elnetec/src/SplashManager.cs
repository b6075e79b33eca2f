/*
 * Shows the splash screen. Awake sets a 60 fps target. Start fades ImageToFade to white over
 * FadeCurveAndDuration and loads SceneToLoad, "Intro" by default, once the fade completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Elnetec
{
    public class SplashManager : DebuggableMonoBehaviour
    {
        public Image ImageToFade;
        public CurveAndDuration FadeCurveAndDuration;
        public string SceneToLoad = "Intro";

        public int iPad2FrameRate = 30;

        void Awake()
        {
            Application.targetFrameRate = 60;
        }

        // Use this for initialization
        void Start()
        {
            StartCoroutine(ImageToFade.AnimateColor(Color.white, FadeCurveAndDuration, () =>
            {
                SceneManager.LoadScene(SceneToLoad);
            }));
        }
    }
}
