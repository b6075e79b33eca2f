/*
 * Data holder for an object placed on a lot. It keeps the content's config, its image and
 * highlight renderers, the minigame popup pieces and their animation curves. Runtime fields for
 * the current state, minigame and cooldown end are shown in the inspector under Debug. No
 * behaviour is defined on this component.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Elnetec
{
    public class LotContent : MonoBehaviour  
    {
        public LotContentConfig Config;

        public SpriteRenderer LotContentImage;
        public SpriteRenderer HighlightLotContentImage;

        public GameObject Highlight;

        public GameObject MinigamePopup;

        public GameObject MinigamePopupBase;
        public GameObject ChatBubble;
        public SpriteRenderer MinigameIconBackgroundSprite;
        public SpriteRenderer MinigameIconSprite;

        /// <summary>
        /// Curve and duration used when the minigame popup appears; the one below is used when it
        /// disappears.
        /// </summary>
        public CurveAndDuration MinigamePopupCurveAndDuration;
        public CurveAndDuration MinigameDisappearCurveAndDuration;

        public enum State
        {
            Normal,
            Popup,
            Minigame,
            Heart
        }

        /// <summary>
        /// Exposed under Debug so the runtime state can be watched in the inspector.
        /// </summary>
        [Header("Debug")]
        public State CurrentState;

        public string CurrentMinigame;
        public float CooldownFinishingTimestamp;
    }
}
