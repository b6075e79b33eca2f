/*
 * Builds the baking minigame by creating objects under a BakingManager root and filling every
 * field the manager reads. Nearly everything sits on one wide scrolling table; the characters hang
 * from the root instead. Props the manager brings in later start inactive, or with their drag,
 * bounce and hover components disabled, and touch areas start hidden. Small helpers build the
 * repeated kinds of object: transparent touch areas, tappable props, draggable tools, fruit
 * prefabs and eating characters. Fruits become prefabs and stay out of the scene until
 * instantiated.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The baking minigame: a table (bottle, flour bag, whisk, knife, fruit, bowl with four pie slices)
    /// that scrolls over to the oven, and two characters who walk in to eat the slices. The pie
    /// slices and the characters' feeding targets share one container, as the manager compares
    /// their anchored positions.
    /// </summary>
    public static class BakingScene
    {
        public static void Build()
        {
            // Every position below is local to its parent's pivot, with the root at the screen
            // centre.
            var m = SceneKit.MinigameRoot<BakingManager>("Baking");
            // Table at local x 0, oven at 700; scrolling by -350 shows both the bowl and the oven.
            var table = m.Scrollable = SceneKit.Ui("Scrollable", m, 0, 0, 2400, 1000, false);
            // Shifting 350 pixels to the left moves the oven from 700 to 350 and the bowl from 0
            // to -350, so both fall within the 512-pixel half width of the 1024 screen.
            m.ScrollingOffset = new Vector2(-350, 0);

            // The oven parts are Art, so their images let taps pass through.
            var oven = SceneKit.Art("Oven", table, 700, 60, 320, 300);
            m.OvenGlassUnlit = SceneKit.Art("OvenGlassUnlit", oven, 0, 0, 200, 120).GetComponent<Image>();
            m.OvenGlassLit = SceneKit.Art("OvenGlassLit", oven, 0, 0, 200, 120).GetComponent<Image>();
            m.OvenDoorClosed = SceneKit.Art("OvenDoorClosed", oven, 0, -20, 260, 200).gameObject;
            m.OvenDoorOpen = SceneKit.Art("OvenDoorOpen", oven, 0, -160, 260, 60).gameObject;
            m.OvenLamp = SceneKit.Art("OvenLamp", oven, 120, 120, 20, 20).gameObject;
            m.OvenLamp.SetActive(false);
            // This target is a child of the table rather than the oven, which puts it in the same
            // space as the bowl: oven y 60 minus 30 gives y 30.
            m.BowlTargetInOven = SceneKit.Ui("BowlTargetInOven", table, 700, 30, 10, 10, false);

            m.Bowl = SceneKit.Ui<DragAndDropRectTransform>("Bowl", table, 0, -150, 260, 140);
            // The bowl's own image catches no taps, and dragging starts disabled.
            m.Bowl.GetComponent<Image>().raycastTarget = false;
            m.Bowl.enabled = false;
            m.BowlRandomBounce = m.Bowl.gameObject.AddComponent<RandomBounce>();
            m.BowlRandomBounce.enabled = false;
            m.BowlLiquid = SceneKit.Art("BowlLiquid", m.Bowl, 0, -20, 200, 60);
            m.BowlLiquidImage = m.BowlLiquid.GetComponent<Image>();
            m.BowlFlour = SceneKit.Art("BowlFlour", m.Bowl, 0, -10, 80, 40);
            m.BowlFlourImage = m.BowlFlour.GetComponent<Image>();
            m.BowlFlourTargetSize = new Vector2(200, 60);
            // The pie holder has no image, so its 3000-pixel size catches no taps.
            var pie = SceneKit.Ui("Pie", m.Bowl, 0, 0, 3000, 3000, false);
            m.PieSlices = new BakingPieSlice[4];
            for (var i = 0; i < m.PieSlices.Length; i++)
            {
                // x = -75 + 50 * i gives -75, -25, 25 and 75, which lays four 50-wide slices edge
                // to edge across 200 pixels.
                var slice = m.PieSlices[i] = SceneKit.Ui<BakingPieSlice>("PieSlice", pie, -75 + 50 * i, 0, 50, 60);
                slice.GetComponent<Image>().raycastTarget = false;
                slice.gameObject.AddComponent<DragAndDropRectTransform>().enabled = false;
                slice.FruitPieceContainer = SceneKit.Ui("FruitPieceContainer", slice, 0, 0, 40, 40, false);
                // Hidden returns the GameObject, so these fields hold objects that start inactive.
                slice.FullImage = SceneKit.Hidden(SceneKit.Art("FullImage", slice, 0, 0, 50, 60));
                slice.FrontImage = SceneKit.Hidden(SceneKit.Art("FrontImage", slice, 0, -15, 50, 30));
                slice.Touch = SceneKit.Hidden(Touch(slice, 50, 60));
            }
            // The bowl's touch area matches the bowl's full 260 by 140 size.
            m.BowlTouch = SceneKit.Hidden(Touch(m.Bowl, 260, 140));
            m.AddingWaterParticles = new[] { SceneKit.Particles("AddingWaterParticles", m.Bowl, 0, 30) };
            m.AddingFlourParticles = new[] { SceneKit.Particles("AddingFlourParticles", m.Bowl, 0, 30) };
            m.WhiskingParticles = new[] { SceneKit.Particles("WhiskingParticles", m.Bowl) };
            // The whisking burst is the only one whose Count is changed here.
            m.WhiskingParticles[0].Count = 1;
            m.FruitArrivingParticles = new[] { SceneKit.Particles("FruitArrivingParticles", m.Bowl) };
            m.FruitArrivingParticleOrigin = SceneKit.Ui("FruitArrivingParticleOrigin", m.Bowl, 0, 0, 10, 10, false);
            m.FruitArrivingParticles[0].ParticleOrigin = m.FruitArrivingParticleOrigin;
            m.PieSteamParticles = new[] { SceneKit.Particles("PieSteamParticles", m.Bowl, 0, 40) };
            m.PieSteamParticles[0].Looping = true;
            m.PieSteamParticles[0].EmissionRate = 5;

            // Tappable leaves the bottle inactive. Its bounce and pointer-down fields are read
            // back from the components Tappable added.
            m.WaterBottle = Tappable("WaterBottle", table, -200, 50, 80, 160);
            m.WaterBottleHover = m.WaterBottle.gameObject.AddComponent<HoveringRectTransform>();
            m.WaterBottleHover.enabled = false;
            m.WaterBottleBounce = m.WaterBottle.GetComponent<RandomBounce>();
            m.WaterBottlePointerDown = m.WaterBottle.GetComponent<PointerDownTrigger>();
            m.WaterBottleLid = SceneKit.Ui("Lid", m.WaterBottle, 0, 90, 50, 20);
            m.WaterBottleLiquid = SceneKit.Ui("Liquid", m.WaterBottle, 0, -20, 60, 100);
            // Both this prop and the flour bag wait 600 pixels above their table spot.
            m.WaterBottleOffscreenOffset = new Vector2(0, 600);
            m.WaterBottleLidOffset = new Vector2(40, 30);

            m.FlourBag = Tappable("FlourBag", table, 200, 50, 120, 150);
            m.FlourBagHover = m.FlourBag.gameObject.AddComponent<HoveringRectTransform>();
            m.FlourBagHover.enabled = false;
            m.FlourBagBounce = m.FlourBag.GetComponent<RandomBounce>();
            m.FlourBagPointerDown = m.FlourBag.GetComponent<PointerDownTrigger>();
            // The bag's rotation is applied to this child, so the bag's own RectTransform keeps
            // its position.
            m.FlourBagRotatingTransform = SceneKit.Ui("Art", m.FlourBag, 0, 0, 120, 150);
            m.FlourBagOffscreenOffset = new Vector2(0, 600);

            m.Whisk = Tool("Whisk", table, 0, -60);
            m.WhiskOffscreenOffset = new Vector2(0, 600);
            m.WhiskMinAnchoredPosition = new Vector2(-80, -80);
            // The whisk is limited to y -80 through -40, which starts at the top edge of the
            // 140-high bowl centred at y -150.
            m.WhiskMaxAnchoredPosition = new Vector2(80, -40);

            m.FruitContainer = SceneKit.Ui("FruitContainer", table, -300, -150, 150, 150, false);
            // Each prefab is built once here and instantiated later into FruitContainer.
            m.FruitPrefabs = new[] { Fruit("Apple"), Fruit("Pear") };
            m.FruitOffscreenOffset = new Vector2(-600, 0);
            m.WholeFruitOffscreenOffset = new Vector2(-700, 0);
            // The cutting particles start at the fruit container's table position of (-300, -150).
            m.CuttinFruitParticles = new[] { SceneKit.Particles("CuttingFruitParticles", table, -300, -150) };
            m.Knife = Tool("Knife", table, -300, 150);
            m.SlicingRotatingTransform = SceneKit.Ui("Blade", m.Knife, 0, 0, 40, 160, false);
            m.KnifeOffscreenOffset = new Vector2(0, 600);
            m.MaxDistanceForSlicing = 80;
            m.SlicingRotation = 30;
            // This curve rises to 1 at the halfway point and falls back to 0, so whatever it
            // scales returns to its start by the end of the 0.25 duration.
            m.SlicingCurveAndDuration = new CurveAndDuration { Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)), Duration = 0.25f };
            m.FruitPieceTargetScale = 0.8f;
            m.FruitPieceRotation = 15;

            // The two eaters stand at x -350 and x 350, on either side of the table.
            m.Characters = new[] { Eater(m, pie, -350), Eater(m, pie, 350) };
            SceneKit.Button("CloseButton", m, 470, 340, m.CloseButtonPressed, 60, 60);

            // The assignment chain gives every listed field the value of a single 0.6-duration
            // Curve call.
            m.WaterBottleMoveInCurveAndDuration = m.WaterBottleMoveOutCurveAndDuration = m.FlourBagMoveInCurveAndDuration =
                m.FlourBagMoveOutCurveAndDuration = m.WhiskMoveInCurveAndDuration = m.WhiskMoveOutCurveAndDuration =
                m.FruitMoveInCurveAndDuration = m.KnifeMoveInCurveAndDuration = m.KnifeMoveOutCurveAndDuration =
                m.FlourBagRotateCurveAndDuration = m.BowlMoveIntoTheOvenCurveAndDuration = SceneKit.Curve(0.6f);
            m.WaterBottleLidCurveAndDuration = m.BowlScaleDownCurveAndDuration = m.BowlScaleBackCurveAndDuration =
                m.PieFlyToMouthCurveAndDuration = m.PieScaleToMouthCurveAndDuration = SceneKit.Curve(0.4f);
            m.WaterBottleLiquidCurveAndDuration = m.BowlLiquidFillCurveAndDuration = m.BowlFlourGrowCurveAndDuration =
                m.ScrollingCurveAndDuration = SceneKit.Curve(1f);
            m.WholeFruitFlyingCurveAndDuration = m.FruitPieceFlyingCurveAndDuration = m.FruitPieceScaleCurveAndDuration =
                m.FruitPieceRotationCurveAndDuration = m.OvedGlassFadeCurveAndDuration = SceneKit.Curve(0.5f);
            m.BowlBackToTableCurveAndDuration = SceneKit.Curve(0.8f);
            m.WhiskingFlourCurve = m.BowlLiquidExtraHeightCurve = m.WhiskingLiquidCurve = m.PieFadeInCurve =
                m.FruitPieceColorCurve = AnimationCurve.Linear(0, 0, 1, 1);
            m.WaterBottleWaitBeforeMoveOut = m.FlourBagWaitBeforeMoveOut = 0.5f;
            m.BowlOvenMaxDistance = 120;
            m.BakingDuration = 3;
            m.FruitPieceBakedColor = new Color(0.8f, 0.6f, 0.4f, 1);
            m.EatingMaxDistance = 120;
            m.StirMixPeriod = new RandomFloat(0.8f, 1.2f);
        }


        /// <summary>An invisible touch area.</summary>
        static RectTransform Touch(Component parent, float w, float h)
        {
            var touch = SceneKit.Ui("Touch", parent, 0, 0, w, h);
            // A zero alpha hides the image, but its raycast target is left on.
            touch.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            return touch;
        }

        /// <summary>A prop the manager brings in, bounces and pours from on a tap.</summary>
        static RectTransform Tappable(string name, Component parent, float x, float y, float w, float h)
        {
            var prop = SceneKit.Ui(name, parent, x, y, w, h);
            // Bounce starts disabled and the whole prop starts inactive, while the pointer-down
            // trigger is enabled.
            prop.gameObject.AddComponent<RandomBounce>().enabled = false;
            prop.gameObject.AddComponent<PointerDownTrigger>();
            prop.gameObject.SetActive(false);
            return prop;
        }

        static DragAndDropRectTransform Tool(string name, Component parent, float x, float y)
        {
            var tool = SceneKit.Ui<DragAndDropRectTransform>(name, parent, x, y, 40, 160);
            // Both dragging and the object stay off until the manager turns them on.
            tool.enabled = false;
            tool.gameObject.SetActive(false);
            return tool;
        }

        /// <summary>A fruit prefab: four pieces under the whole fruit.</summary>
        static GameObject Fruit(string name)
        {
            var fruit = new GameObject(name, typeof(RectTransform)).AddComponent<BakingFruit>();
            // The sizeDelta is set by hand here because SceneKit.Ui is not used for this root
            // object.
            fruit.rectTransform.sizeDelta = new Vector2(120, 120);
            fruit.FruitPieces = new RectTransform[4];
            for (var i = 0; i < fruit.FruitPieces.Length; i++)
            {
                // x = -45 + 30 * i places the four 30-wide pieces at -45, -15, 15 and 45 across
                // the 120-wide fruit.
                fruit.FruitPieces[i] = SceneKit.Ui("FruitPiece", fruit, -45 + 30 * i, 0, 30, 40);
            }
            // WholeFruit is added last, so it is drawn over the pieces in UI sibling order.
            fruit.WholeFruit = SceneKit.Ui("WholeFruit", fruit, 0, 0, 120, 120);
            return SceneKit.Prefab(fruit.gameObject);
        }

        /// <summary>A character standing at x below the table, with its feeding target in the pie's space.</summary>
        static BakingManager.CharacterConfig Eater(BakingManager m, RectTransform pie, float x)
        {
            // The character is parented to the root, not the table, so moving the table does not
            // move it.
            var character = SceneKit.Character("Character", m, x, -160);
            return new BakingManager.CharacterConfig
            {
                Transform = character.transform,
                CharacterAnimator = character,
                CharacterVariations = SceneKit.Variations(character.gameObject, "girl", "boy"),
                Renderer = character.GetComponent<SpriteRenderer>(),
                OffscreenLocalPosition = new Vector3(x, -600, 0),
                MoveInCurveAndDuration = SceneKit.Curve(1.5f),
                // The bowl sits at (0, -150) on the table, so this is the character's mouth.
                FeedingTarget = SceneKit.Ui("FeedingTarget", pie, x, 40, 10, 10, false),
            };
        }
    }
}
