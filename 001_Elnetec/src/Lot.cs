/*
 * A placement slot on the map that lists the content types it accepts and holds its highlight and
 * content visuals. It forwards pointer clicks to an assignable OnClick action. A context-menu
 * entry asks the scene's WalkingNPCManager to create walking NPCs for this lot.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Elnetec
{
    public class Lot : MonoBehaviour, IPointerClickHandler
    {
        public string[] AllowedTypes;

        public GameObject LotSprite;
        public GameObject HighlightLotSprite;
     
        public GameObject LotContentContainer;

        public GameObject Highlight;
        public Transform HighlightCircle;

        [Header("Debug")]
        public LotContent PlacedContent;

        public RectangularArea DisallowedArea;

        public Action OnClick;

        /// <summary>
        /// Uses the world position as a readable label, for example "Lot" followed by the vector's
        /// text form.
        /// </summary>
        public override string ToString()
        {
            return "Lot" + transform.position;
        }

        /// <summary>
        /// A click does nothing unless OnClick has been assigned.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null)
            {
                OnClick();
                return;
            }
        }

        [ContextMenu("Create NPC")]
        public void DebugCreateNPC()
        {   
            // Uses the first WalkingNPCManager found in the scene.
            FindObjectOfType<WalkingNPCManager>().CreateNewWalkingNPCs(this);
        }
    }
}
