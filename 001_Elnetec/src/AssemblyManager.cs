/*
 * Runs an assembly minigame on top of Minigame. PrepareMinigame spawns the object and hides every
 * part, and StartMinigame then begins level 1. Each StartLevel shows that level's parts and starts
 * the cement frame animations. It also turns the normal, not auto-placed parts into drag targets
 * and holds them in partsToPlace. PartPlaced shrinks that list, and when it empties the next level
 * starts after WaitBetweenLevels. The first level number with no parts sets success and calls
 * Finish after WaitBeforeFinishing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec
{
    /// <summary>
    /// Builds the object of AssembledObjectPrefab level by level: the parts of a level wait in the
    /// part area and the player drags each onto its place. Parts that place themselves and cement
    /// show at once when their level starts.
    /// </summary>
    public class AssemblyManager : Minigame
    {
        [Header("Assembly")]
        public GameObject AssembledObjectPrefab;
        public RectTransform AssembledObjectContainer;
        [Tooltip("Where the parts wait when the object has no part appear area.")]
        public RectTransform PartArea;
        public float PlaceDistance = 80;
        public float CementFrameDuration = 0.1f;
        public float WaitBetweenLevels = 0.5f;
        public float WaitBeforeFinishing = 2;
        [Header("Sounds")]
        [Tooltip("Formatted with the part's sound type, e.g. assembly_placed_brick.")]
        public string PartPlacedSoundFormat = "assembly_placed_{0}";
        public string LevelFinishedSound;

        AssembledObject assembledObject;
        int level;
        List<AssembledPart> partsToPlace = new List<AssembledPart>();

        protected override void PrepareMinigame()
        {
            assembledObject = AssembledObjectPrefab.InstantiateAsChild(AssembledObjectContainer).GetComponent<AssembledObject>();
            assembledObject.AdjustPartSizes();
            foreach (var part in assembledObject.GetParts())
            {
                // Hidden here and shown only by StartLevel, so each level's parts appear when that
                // level begins.
                part.gameObject.SetActive(false);
            }
        }

        public override void StartMinigame()
        {
            StartLevel(1);
        }

        void StartLevel(int newLevel)
        {
            level = newLevel;
            var parts = assembledObject.GetParts().Where(p => p.Level == level).ToArray();
            if (parts.Length == 0)
            {
                // Levels must be numbered without gaps: with parts on levels 1, 2 and 4, the empty
                // level 3 ends the game and level 4 never shows.
                success = true;
                this.CallAfterDelay(WaitBeforeFinishing, Finish);
                return;
            }
            DebugLog("Level " + level + ": " + parts.Length + " parts");
            // Replaces the previous level's list. Auto-placed parts and parts of any type other
            // than Normal are only shown, and stay where the prefab put them.
            partsToPlace = parts.Where(p => !p.AutoPlaceWhenLevelStarts && p.PartType == AssembledPart.Type.Normal).ToList();
            foreach (var part in parts)
            {
                part.gameObject.SetActive(true);
                if (part.PartType == AssembledPart.Type.Cement && part.CementSprites.Length > 0)
                {
                    // The coroutine runs on the manager rather than on the part, so it ends with
                    // the manager.
                    StartCoroutine(part.GetComponent<Image>().AnimateSprite(part.CementSprites, CementFrameDuration));
                }
            }
            foreach (var part in partsToPlace)
            {
                MakeDraggable(part);
            }
            // A level made only of cement or auto-placed parts moves on by itself, without playing
            // LevelFinishedSound.
            if (partsToPlace.Count == 0)
            {
                this.CallAfterDelay(WaitBetweenLevels, () => StartLevel(level + 1));
            }
        }

        /// <summary>
        /// Moves the part to a random spot of the part area; dropped near its place in the object,
        /// it stays there.
        /// </summary>
        void MakeDraggable(AssembledPart part)
        {
            var objectTransform = assembledObject.rectTransform;
            var drag = part.gameObject.AddComponent<DragAndDropRectTransform>();
            drag.Target = objectTransform;
            // Read while the part still sits at its designed spot in the object, before the
            // reparenting below moves it. Read afterwards, the drop spot would be the random start
            // point.
            drag.FixedPositionInTarget = objectTransform.InverseTransformPoint(part.transform.position);
            drag.MinimumDistance = PlaceDistance;
            drag.DraggingOffset = Vector2.zero;
            drag.PlacedSound = string.Format(PartPlacedSoundFormat, part.SoundType.ToString().ToLowerInvariant());
            // The placed argument is ignored; the captured part tells PartPlaced which entry to
            // remove.
            drag.OnPlaced.AddListener(placed => PartPlaced(part));
            if (assembledObject.UsePartAppearArea)
            {
                part.transform.SetParent(objectTransform, false);
                part.anchoredPosition = assembledObject.PartAppearArea.RandomVector();
            }
            else
            {
                part.transform.SetParent(PartArea, false);
                part.anchoredPosition = PartArea.rect.RandomVector();
            }
        }

        void PartPlaced(AssembledPart part)
        {
            partsToPlace.Remove(part);
            if (partsToPlace.Count == 0)
            {
                LevelFinishedSound.PlaySoundGroup();
                this.CallAfterDelay(WaitBetweenLevels, () => StartLevel(level + 1));
            }
        }
    }
}
