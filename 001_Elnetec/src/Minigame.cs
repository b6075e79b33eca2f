using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Elnetec
{
	[Serializable]
	public class GameObjectVariant
	{
		public string Variant;
		public GameObject GameObject;
	}
	
	/// <summary>
	/// Base for every minigame: applies the variant, sets multitouch for the game's lifetime and
	/// guarantees a single finish or close callback.
	/// </summary>
	public abstract class Minigame : DebuggableMonoBehaviour
	{
		//////////////////////////////////
        /// Static
        
        public static Minigame LatestMinigame = null;

        
        //////////////////////////////////
        /// Inspector Exports
        
        [Header("Minigame")] 
        public string Variant;
        public bool AllowMultitouch;
        public AmbienceSoundManager AmbienceSoundManager;
        
        
        //////////////////////////////////
        /// Variables
        
        protected bool success;

        // Prevents closing the minigame multiple times (and therefore causing rewards to repeatedly be granted)
        // For example, if the minigame gives a reward after 3 taps, fast tapping would cause 3 rewards to appear before
        // the player is finished.
        private bool finished;

        private bool multiTouchWasEnabled;


        //////////////////////////////////
        /// Actions
        
        public Action<bool> OnCloseButtonPressed;
        public Action<bool> OnFinished;


		//////////////////////////////////
		/// Event Methods

		public abstract void StartMinigame();
        /// <summary>
        /// When non-empty, overrides the inspector Variant at Start, so a value set before the
        /// scene loads picks the variant.
        /// </summary>
        public static string StaticVariant;

		
		//////////////////////////////////
		/// MonoBehaviour Methods
		
		protected void Awake()
		{
			// The most recently awoken minigame wins; an older one is not cleared when it ends.
			LatestMinigame = this;
			DebugLog("Setting LatestMinigame to " + this);
		}
		
		protected virtual void PrepareMinigame() {}
		protected virtual void StopSounds() {}
		
		protected void Start()
		{
			// Saved so End can restore the setting that was active before this minigame.
			multiTouchWasEnabled = Input.multiTouchEnabled;
			Input.multiTouchEnabled = AllowMultitouch;

			if (!StaticVariant.IsEmpty())
			{
				DebugLog("StaticVariant: " + StaticVariant);
				Variant = StaticVariant;
			}
			
			DebugLog("Variant: " + Variant);
			
			DebugLog("Calling PrepareMinigame: " + this);
			PrepareMinigame();

			// Is this a real scene, or was it added via debug tools?
			if (gameObject.scene == SceneManager.GetActiveScene())
			{
				// Super hacky, but we need to wait after PrepareMinigame() for all objects to positionally initialize (otherwise wrong positions get cached)
				this.CallAfterDelay(1f, () => {
					Debug.Log("DEBUG: Starting minigame.");
					StartMinigame();
				});
			}
		}

		
		//////////////////////////////////
        /// Logic

        void End()
        {
            StopSounds();
            // Restores multitouch on both close and finish, guarded by the finished flag so it
            // runs once.
            Input.multiTouchEnabled = multiTouchWasEnabled;
        }

        public virtual void CloseButtonPressed()
        {
            if (finished)
            {
                return;
            }
            finished = true;
            End();
            "IAP_button".PlaySoundGroup();
            
            if (OnCloseButtonPressed != null)
            {
                OnCloseButtonPressed(success);   
            }
        }
        
        protected void Finish()
        {
            if (finished)
            {
                return;
            }
            finished = true;
            End();
            
            if (OnFinished != null)
            {
                OnFinished(success);   
            }
        }
        
        protected GameObject GameObjectForCurrentVariant(GameObjectVariant[] variants)
        {
			foreach (var variant in variants)
            {
                if (variant.Variant.RoughlyEquals(Variant))
                {
                    return variant.GameObject;
                }
            }
            // Falls back to the first entry when nothing matches, so variants must hold at least
            // one element.
            return variants[0].GameObject;
        }
	}
}
