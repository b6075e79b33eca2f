/*
 * Runs the painting minigame. PrepareMinigame parks the toolbar and the place-house button below
 * the screen. StartMinigame slides them in, builds the house from AssembledObjectPrefab, swaps its
 * paintable parts for PaintablePart components and builds one colour cell per line of ColorsFile.
 * A tap on a cell recolours every part with that colour's primary or secondary shade and plays
 * splash particles. FinishPaintingButtonPressed slides the UI out, renders a copy of the house
 * into a RenderTexture, reads it back after two frames and hands it to OnPaintingFinished before
 * Finish. The parts, colorCells and colorByCell fields are set in StartMinigame, so taps and
 * ClearPainting need it to have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System.Linq;

namespace Elnetec
{
    public class PaintingManager : Minigame
    {
        [Header("Start")]
        public float ToolbarOffscreenYOffset = -500f;
        public float PlaceHouseButtonOffscreenYOffset = -500f;

        /// <summary>
        /// Every splash target colour gets this alpha, in place of the colour's own.
        /// </summary>
        [Range(0f, 1f)]
        public float SplashTargetColorAlpha = 1f;

        public bool DebugAutoPaintCycle;

        public GameObject AssembledObjectPrefab;
        public CurveAndDuration ToolbarMoveInCurveAndDuration;
        public CurveAndDuration ToolbarMoveOutCurveAndDuration;
        public RectTransform Toolbar;
        public CurveAndDuration PlaceHouseButtonMoveInCurveAndDuration;
        public CurveAndDuration PlaceHouseButtonMoveOutCurveAndDuration;
        public RectTransform PlaceHouseButton;

        [Header("Container")]
        public GameObject AssembledObjectContainer;

        [Header("Colors")]
        public TextAsset ColorsFile;
        public GameObject ColorCellPrefab;
        public GameObject ColorCellContainer;
        /// <summary>
        /// Each RGB channel of a splash target is scaled by a random factor in 1 ± this value. With
        /// 0.2, a red channel of 0.5 ends up between 0.4 and 0.6.
        /// </summary>
        [Range(0f, 1f)]
        public float SplashColorVariationRandomSize;
        public GameObject PaintSplashPrefab;

        [Header("Screenshot")]
        public GameObject ScreenshotCanvas;
        public RenderTexture ScreenshotRenderTexture;
        /// <summary>
        /// This is the anchored position of the cloned house inside ScreenshotCanvas, and it
        /// decides where the house sits in the render texture.
        /// </summary>
        public Vector2 ScreenshotOffset;

        [Header("Materials")]
        public Material CanvasMaterial;
        public Material OverlayMaterial;
        public Material MaskMaterial;

        [Header("Sounds")]
        public string ColorSelectSound = "build_color_select";
        public string ColorApplySound = "build_color_apply";
        public string ToolbarMoveInSound = "swish_object_fly_in_and_out";
        public string ToolbarMoveOutSound = "swish_object_fly_in_and_out";

        [Header("Debug")]
        public RawImage DebugResultRawImage;

        /// <summary>
        /// This receives the read-back texture before Finish runs. Apart from DebugResultRawImage,
        /// it is the only way the result leaves this class.
        /// </summary>
        public System.Action<Texture2D> OnPaintingFinished;

        RectTransformParticles containerColorSplash;
        AssembledObject currentObject;
        PaintablePart[] parts;
        List<PaintingColor> colors;
        List<ColorCell> colorCells;
        /// <summary>
        /// Maps each spawned cell to its colour, so a tap can find its colour directly.
        /// </summary>
        Dictionary<ColorCell, PaintingColor> colorByCell;
        Vector2 toolbarOriginalPosition;
        Vector2 placeHouseButtonOriginalPosition;

        /// <summary>
        /// This flag is set once by FinishPaintingButtonPressed and never cleared here, so a second
        /// press and any later touches are ignored.
        /// </summary>
        bool finishPaintingWasPressed = false;

        protected override void PrepareMinigame()
        {
            // StartMinigame and FinishPaintingButtonPressed slide to and from the positions
            // captured here, so this has to run before them. The positions are read before the
            // offset is applied.
            toolbarOriginalPosition = Toolbar.anchoredPosition;
            Toolbar.anchoredPosition = toolbarOriginalPosition + new Vector2(0f, ToolbarOffscreenYOffset);
            placeHouseButtonOriginalPosition = PlaceHouseButton.anchoredPosition;
            PlaceHouseButton.anchoredPosition = placeHouseButtonOriginalPosition + new Vector2(0f, PlaceHouseButtonOffscreenYOffset);
        }

        public void FinishPaintingButtonPressed()
        {
            // The guard makes the finish sequence one-shot. Without it, a double tap would take
            // two screenshots and call Finish twice.
            if (finishPaintingWasPressed)
            {
                return;
            }
            finishPaintingWasPressed = true;

            Extensions.PlaySoundGroup(ToolbarMoveOutSound);
            StartCoroutine(Toolbar.AnimateAnchoredPosition(toolbarOriginalPosition + new Vector2(0f, ToolbarOffscreenYOffset), ToolbarMoveOutCurveAndDuration));
            StartCoroutine(PlaceHouseButton.AnimateAnchoredPosition(placeHouseButtonOriginalPosition + new Vector2(0f, PlaceHouseButtonOffscreenYOffset), PlaceHouseButtonMoveOutCurveAndDuration));
            // The splash object is hidden before the container is cloned, so the copy, and with it
            // the screenshot, leave out the splash.
            if (containerColorSplash)
            {
                containerColorSplash.gameObject.SetActive(false);
            }

            // The house container is cloned into the screenshot canvas and offset there, so the
            // canvas renders the painted house into ScreenshotRenderTexture.
            GameObject screenshotObject = AssembledObjectContainer.InstantiateAsChild(ScreenshotCanvas);
            screenshotObject.GetComponent<RectTransform>().anchoredPosition = ScreenshotOffset;

            // Waiting two frames gives the screenshot canvas time to draw the clone into
            // ScreenshotRenderTexture before its pixels are read.
            this.CallAfterFrames(2, () => {

                Texture2D resultTexture = new Texture2D(ScreenshotRenderTexture.width, ScreenshotRenderTexture.height, TextureFormat.RGBA32, false);
                // ReadPixels copies from RenderTexture.active into the new texture, and Apply
                // uploads the result. Active is then reset to null so it no longer points at the
                // screenshot target.
                RenderTexture.active = ScreenshotRenderTexture;
                resultTexture.ReadPixels(new Rect(0, 0, resultTexture.width, resultTexture.height), 0, 0);
                resultTexture.Apply();
                RenderTexture.active = null;

                if (DebugResultRawImage)
                {
                    DebugResultRawImage.texture = resultTexture;
                }

                if (OnPaintingFinished != null)
                {
                    OnPaintingFinished(resultTexture);
                }

                // The clone is destroyed only after the texture has been read and passed on.
                Finish();

                Destroy(screenshotObject);
            });
        }

        public void ClearPainting()
        {
            // Setting CurrentColor to null removes each part's colour. Null slots, which
            // StartMinigame leaves for parts it skips, are passed over.
            foreach (PaintablePart part in parts)
            {
                if (part == null)
                {
                    continue;
                }
                part.CurrentColor = null;
            }
        }

        void OnColorCellTapped(ColorCell colorCell)
        {
            // Indexing throws KeyNotFoundException for a cell that StartMinigame did not build.
            PaintingColor color = colorByCell[colorCell];

            Extensions.PlaySoundGroup(ColorApplySound);

            if (containerColorSplash)
            {
                containerColorSplash.StartColor = color.PrimaryColor;
                Color targetColor = color.PrimaryColor;
                // Each channel gets its own random factor. With a size of 0.1, a primary of (0.8,
                // 0.5, 0) might become (0.76, 0.53, 0), and alpha is then set to
                // SplashTargetColorAlpha.
                float min = 1f - SplashColorVariationRandomSize;
                float max = 1f + SplashColorVariationRandomSize;
                targetColor.r *= Random.Range(min, max);
                targetColor.g *= Random.Range(min, max);
                targetColor.b *= Random.Range(min, max);
                targetColor.a = SplashTargetColorAlpha;
                containerColorSplash.TargetColor = targetColor;
                containerColorSplash.Play();
            }

            RectTransformParticles[] particles = colorCell.GetComponentsInChildren<RectTransformParticles>();
            foreach (RectTransformParticles particle in particles)
            {
                particle.Play();
            }

            // Every paintable part takes the same colour pair. PrimaryColor parts get the primary
            // shade, and any other type except None gets the secondary.
            foreach (PaintablePart part in parts)
            {
                if (part == null)
                {
                    continue;
                }
                DebugLog("Painting " + part, part);
                if (part.PaintingType == PaintingType.None)
                {
                    continue; // this part is not paintable
                }
                part.CurrentColor = (part.PaintingType == PaintingType.PrimaryColor ? color.PrimaryColor : color.SecondaryColor);
            }

        }

        public override void StartMinigame()
        {
            success = true;
            Extensions.PlaySoundGroup(ToolbarMoveInSound);
            StartCoroutine(Toolbar.AnimateAnchoredPosition(toolbarOriginalPosition, ToolbarMoveInCurveAndDuration));
            StartCoroutine(PlaceHouseButton.AnimateAnchoredPosition(placeHouseButtonOriginalPosition, PlaceHouseButtonMoveInCurveAndDuration));

            // The house and the splash prefab are both spawned under AssembledObjectContainer,
            // which is the object FinishPaintingButtonPressed later clones for the screenshot.
            GameObject assembledObject = AssembledObjectPrefab.InstantiateAsChild(AssembledObjectContainer);
            currentObject = assembledObject.GetComponent<AssembledObject>();

            GameObject splashObject = PaintSplashPrefab.InstantiateAsChild(AssembledObjectContainer);
            containerColorSplash = splashObject.GetComponent<RectTransformParticles>();

            AssembledPart[] allParts = currentObject.GetParts();
            // Paintable parts are hidden and every part is snapped to its stored anchoredPosition.
            // Only Normal parts are turned back on below, so a part with a PaintingType but a
            // different PartType stays hidden.
            foreach (AssembledPart part in allParts)
            {
                if (part.PaintingType != PaintingType.None)
                {
                    part.gameObject.SetActive(false);
                }
                part.rectTransform.anchoredPosition3D = part.anchoredPosition;
            }
            // Only Normal parts go into the array, so parts.Length counts them all, including
            // parts whose PaintingType is None; those slots stay null.
            AssembledPart[] paintableParts = allParts.Where(p => p.PartType == AssembledPart.Type.Normal).ToArray();

            int partsCount = paintableParts.Length;
            // NOTE: Parts are stored in reverse order, because they are added in order
            // of letters (because of the editor layout), but must be drawn in reverse
            // order to achieve the desired overlay effect.
            parts = new PaintablePart[partsCount];
            // For example, with three Normal parts A, B and C, A lands in parts[2], B in parts[1]
            // and C in parts[0].
            for (int i = 0; i < partsCount; i++)
            {
                AssembledPart part = paintableParts[i];
                if (part.PaintingType == PaintingType.None)
                {
                    continue; // this part is not paintable
                }
                GameObject partObject = part.gameObject;
                partObject.SetActive(true);
                Sprite canvasSprite = part.CanvasSprite;
                Sprite overlaySprite = part.OverlaySprite;
                // The sprites and the type are copied out first, because the AssembledPart that
                // holds them is destroyed next.
                PaintingType paintingType = part.PaintingType;

                Destroy(part);
                Image partImage = partObject.GetComponent<Image>();
                Sprite originalSprite = partImage.sprite;
                // The Image is removed, and its sprite is handed to the new PaintablePart as
                // OriginalSprite.
                Destroy(partImage);

                PaintablePart paintablePart = partObject.AddComponent<PaintablePart>();
                paintablePart.PaintingType = paintingType;
                paintablePart.OriginalSprite = originalSprite;
                paintablePart.CanvasSprite = canvasSprite;
                paintablePart.OverlaySprite = overlaySprite;
                parts[partsCount - 1 - i] = paintablePart;

                // StartPainting waits until the end of the frame, by which time the destroyed
                // AssembledPart and Image are gone. It receives the house's PartScale and the
                // three materials.
                this.CallAtEndOfFrame(() => paintablePart.StartPainting(currentObject.PartScale, CanvasMaterial, OverlayMaterial, MaskMaterial));
            }

            // Each line of ColorsFile holds one colour pair, such as "255,0,0 - 128,0,0", which
            // gives a primary of (1, 0, 0) and a secondary of about (0.5, 0, 0). Lines are read
            // until ReadLine returns null. A line without a '-', an empty line included, makes
            // colorStrings[1] throw IndexOutOfRangeException.
            StringReader reader = new StringReader(ColorsFile.text);
            string line = reader.ReadLine();
            colors = new List<PaintingColor>();
            while (line != null)
            {
                string[] colorStrings = line.Split(new char[] { '-' });
                PaintingColor color;
                color = new PaintingColor();
                color.PrimaryColor = ParseColor(colorStrings[0]);
                color.SecondaryColor = ParseColor(colorStrings[1]);
                line = reader.ReadLine();
                colors.Add(color);
            }

            // Existing cells under the container are removed before the new ones are spawned.
            ColorCellContainer.DestroyChildren();
            colorCells = new List<ColorCell>();
            colorByCell = new Dictionary<ColorCell, PaintingColor>();
            for (int i = 0; i < colors.Count; i++)
            {
                PaintingColor color = colors[i];
                GameObject colorObject = ColorCellPrefab.InstantiateAsChild(ColorCellContainer);
                ColorCell colorCell = colorObject.GetComponent<ColorCell>();

                // Each cell's particles get their own random target, fixed when the cell is
                // created. The shared splash, by contrast, picks a new one on every tap.
                RectTransformParticles[] particles = colorCell.GetComponentsInChildren<RectTransformParticles>();
                foreach (RectTransformParticles particle in particles)
                {
                    particle.StartColor = color.PrimaryColor;
                    Color targetColor = color.PrimaryColor;
                    float min = 1f - SplashColorVariationRandomSize;
                    float max = 1f + SplashColorVariationRandomSize;
                    targetColor.r *= Random.Range(min, max);
                    targetColor.g *= Random.Range(min, max);
                    targetColor.b *= Random.Range(min, max);
                    targetColor.a = SplashTargetColorAlpha;
                    particle.TargetColor = targetColor;
                }

                foreach (Image image in colorCell.PrimaryColoredImages)
                {
                    image.color = color.PrimaryColor;
                }
                foreach (Image image in colorCell.SecondaryColoredImages)
                {
                    image.color = color.SecondaryColor;
                }

                colorCells.Add(colorCell);
                colorByCell[colorCell] = color;
            }

            // Debug mode taps one cell per frame and wraps around after the last; with 4 cells the
            // order is 0, 1, 2, 3, 0 and so on.
            if (DebugAutoPaintCycle)
            {
                int currentIndex = 0;
                StartCoroutine(Utils.EveryFrameCoroutine(() =>
                {
                    if (currentIndex >= colorCells.Count)
                    {
                        currentIndex = 0;
                    }
                    OnColorCellTapped(colorCells[currentIndex]);
                    currentIndex++;
                }));
            }
        }

        Color ParseColor(string colorString)
        {
            // Trim strips the spaces left around the '-' split. Each component is divided by 255,
            // so "255,128,0" gives (1, 0.502, 0) with alpha 1. A non-numeric component throws
            // FormatException.
            string[] components = colorString.Trim().Split(new char[] { ',' });
            return new Color(int.Parse(components[0]) / 255f, int.Parse(components[1]) / 255f, int.Parse(components[2]) / 255f);
        }

        /// <summary>
        /// Hit-tests the touch position against each cell's rect and applies the first hit. Touches
        /// after finishing, and events that are not pointer events, are ignored.
        /// </summary>
        public void OnTouch(UnityEngine.EventSystems.BaseEventData eventData)
        {
            if (finishPaintingWasPressed)
            {
                return;
            }
            if (eventData is UnityEngine.EventSystems.PointerEventData)
            {
                UnityEngine.EventSystems.PointerEventData pointerEventData = eventData as UnityEngine.EventSystems.PointerEventData;
                Vector2 point = pointerEventData.position;
                foreach (ColorCell candidateCell in colorCells)
                {
                    if (candidateCell.rectTransform.RectangleContainsScreenPoint(point))
                    {
                        OnColorCellTapped(candidateCell);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Holds the two shades from one palette line: the primary for PrimaryColor parts and the
        /// secondary for the rest.
        /// </summary>
        private struct PaintingColor
        {
            public Color PrimaryColor;
            public Color SecondaryColor;
        }
    }
}
