/*
 * Holds the current game mode and notifies registered parameterless callbacks whenever it changes.
 * Setting CurrentMode to a different value records the old one in PreviousMode, then calls each
 * listener in registration order. Nothing is passed to listeners, so they read CurrentMode and
 * PreviousMode themselves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Elnetec
{
    public class GameModeManager : DebuggableMonoBehaviour
    {
        [HideInInspector]
        public GameMode? PreviousMode;

        public GameMode StartMode = GameMode.Walking;

        private GameMode currentMode;

        private List<Action> gameModeChangeListeners;

        #region Public Computed Properties

        public GameMode CurrentMode
        {
            get
            {
                return currentMode;
            }
            set
            {
                // Assigning the same mode does nothing, so listeners fire only on real changes. In
                // Start this means that if StartMode equals the enum's zero value, which
                // currentMode holds by default, no listener is notified and PreviousMode stays
                // null.
                if (currentMode == value)
                {
                    return;
                }

                PreviousMode = currentMode;
                currentMode = value;
                DebugLog("Switching mode: " + PreviousMode + " -> " + currentMode);

                // Notify all listeners
                for (int i = 0; i < gameModeChangeListeners.Count; i += 1)
                {
                    var listener = gameModeChangeListeners[i];
                    if (listener != null)
                    {
                        // Each call is isolated so that one throwing listener does not stop the
                        // rest from being notified.
                        try
                        {
                            listener();
                        }
                        catch (Exception exception)
                        {
                            DebugLogError("Listener callback caused exception: " + exception);
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Methods

        public void RegisterGameModeChangeListener(Action listener)
        {
            gameModeChangeListeners.Add(listener);
        }

        public void UnregisterGameModeChangeListener(Action listener)
        {
            gameModeChangeListeners.Remove(listener);
        }

        #endregion

        #region MonoBehaviour Methods

        void Awake()
        {
            // The list exists only from Awake on; registering before that would hit a null list.
            gameModeChangeListeners = new List<Action>();
        }

        void Start()
        {
            PreviousMode = null;
            CurrentMode = StartMode;
        }

        #endregion

        #region Settings

        public void DebugSetCurrentMode(string modeName)
        {
            // Case and surrounding whitespace are ignored; names other than the two listed leave
            // the mode unchanged.
            switch (modeName.ToLower().Trim())
            {
                case "walking":
                    CurrentMode = GameMode.Walking;
                    break;
                case "driving":
                    CurrentMode = GameMode.Driving;
                    break;
            }
        }

        #endregion
    }
}
