using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Elnetec
{
    /// <summary>
    /// Plays a minigame over the town: fades out, loads the minigame's scene (named by its
    /// identifier) on top of the town, hands the Minigame to the setup callback before it starts,
    /// and unloads it again when it finishes or is closed.
    /// </summary>
    public class MinigameManager : DebuggableMonoBehaviour
    {
        public CurveAndDuration FadeOutToMinigameCurveAndDuration;
        public CurveAndDuration FadeInCurveAndDuration;
        [Tooltip("Covers the screen while a minigame loads and unloads.")]
        public Image FadeImage;

        Scene townScene;

        /// <summary>
        /// shouldCancel is asked once the scene has loaded; when it holds, the minigame is unloaded
        /// unplayed. onFinished gets the success and answers whether to fade back to the town (false
        /// when another minigame follows at once). onClosed runs when the player closes the
        /// minigame. framesBeforeFadeIn lets the minigame's objects settle before it is shown.
        /// </summary>
        public void StartMinigame(string identifier, Func<bool> shouldCancel, Action<Minigame> setup,
            Func<bool, bool> onFinished = null, Action onClosed = null, int framesBeforeFadeIn = 0)
        {
            DebugLog("Starting minigame: " + identifier);
            townScene = gameObject.scene;
            Fade(1f, FadeOutToMinigameCurveAndDuration, () =>
            {
                SceneManager.LoadSceneAsync(identifier, LoadSceneMode.Additive).completed += operation =>
                {
                    var scene = SceneManager.GetSceneByName(identifier);
                    var minigame = scene.GetRootGameObjects().Select(root => root.GetComponentInChildren<Minigame>()).First(m => m);
                    if (shouldCancel != null && shouldCancel())
                    {
                        Unload(scene, true);
                        return;
                    }
                    // The active scene is the minigame's, so the minigame starts itself as in its own scene.
                    SceneManager.SetActiveScene(scene);
                    if (setup != null)
                    {
                        setup(minigame);
                    }
                    minigame.OnFinished += success => Unload(scene, onFinished == null || onFinished(success));
                    minigame.OnCloseButtonPressed += success =>
                    {
                        Unload(scene, true);
                        if (onClosed != null)
                        {
                            onClosed();
                        }
                    };
                    this.CallAfterFrames(framesBeforeFadeIn, () => Fade(0f, FadeInCurveAndDuration, null));
                };
            });
        }

        void Unload(Scene scene, bool backToTown)
        {
            SceneManager.SetActiveScene(townScene);
            SceneManager.UnloadSceneAsync(scene);
            // Without going back, the screen stays covered for the minigame that follows.
            if (backToTown)
            {
                Fade(0f, FadeInCurveAndDuration, null);
            }
        }

        void Fade(float alpha, CurveAndDuration curveAndDuration, Action done)
        {
            FadeImage.gameObject.SetActive(true);
            var color = FadeImage.color;
            color.a = alpha;
            StartCoroutine(FadeImage.AnimateColor(color, curveAndDuration, () =>
            {
                FadeImage.gameObject.SetActive(alpha > 0f);
                if (done != null)
                {
                    done();
                }
            }));
        }
    }
}
