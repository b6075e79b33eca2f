/*
 * Builds the town scene in code: NavMesh areas, the camera, the map from BuildMap, one GameObject
 * per manager, a UI canvas, Alfons from BuildWalking, and then the lots. All links between
 * managers are made here, through their fields and listener arrays. Child puts every object at
 * world (x, 0, z) whatever its parent, so all coordinates are town positions: segment i spans x
 * 10i to 10i + 10 and z 0 to 12. BuildWalking must run before anything that reads the walking
 * agent or the covering container. IntroScene and BuildDebug both start from Build.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// The town: a map of three segments side by side (A open at start, B and C behind road
    /// unlockers, C outside the free version behind a gate) along one road with a crossing in A,
    /// and the managers wired as the scene wires them. Ground units: x east, z north (screen up).
    /// </summary>
    public static class MainScene
    {
        /// <summary>
        /// West to east: index i places a segment's west edge at i times SegmentWidth.
        /// </summary>
        static readonly string[] Segments = { "A", "B", "C" };
        /// <summary>
        /// Three segments of 10 span x 0 to 30, the length of the road and sidewalks below.
        /// </summary>
        const float SegmentWidth = 10;

        public static void Build()
        {
            // The baked NavMesh: a road z 4..8 with a crossing in A at x 4..6, sidewalks on both
            // sides, grass (no NavMesh) z 0..2 and 10..12 but for a path at x 0..1 to the strip
            // z 0..0.4 in front of LotA2.
            NavMesh.AddStandInArea(new Rect(0, 4, 4, 4), "Road");
            // The crossing covers x 4 to 6 inside A, matching the Crossing object BuildMap puts at
            // x 5.
            NavMesh.AddStandInArea(new Rect(4, 4, 2, 4), "Crossing");
            // Together the three rectangles cover the road without gaps from x 0 to 30.
            NavMesh.AddStandInArea(new Rect(6, 4, 24, 4), "Road");
            // The Rect's y is the ground's z: sidewalks cover z 2 to 4 and 8 to 10, on either side
            // of the road at 4 to 8.
            NavMesh.AddStandInArea(new Rect(0, 2, 30, 2), "Sidewalk");
            NavMesh.AddStandInArea(new Rect(0, 8, 30, 2), "Sidewalk");
            // The path x 0 to 1 runs from the south sidewalk down to z 0, and the strip continues
            // east to x 4.
            NavMesh.AddStandInArea(new Rect(0, 0, 1, 2), "Sidewalk");
            NavMesh.AddStandInArea(new Rect(1, 0, 3, 0.4f), "Sidewalk");

            var camera = new GameObject("Main Camera", typeof(Camera), typeof(FollowingCamera), typeof(CameraTargetManager));
            camera.tag = "MainCamera";
            // At y 20 and turned 90 degrees about x, the camera looks straight down onto (3, 9),
            // Alfons's starting position.
            camera.transform.position = new Vector3(3, 20, 9);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            camera.GetComponent<Camera>().orthographicSize = 10;
            var followingCamera = camera.GetComponent<FollowingCamera>();
            followingCamera.MinSize = 10;
            // One object carries Camera, FollowingCamera and CameraTargetManager, so they are
            // linked straight from GetComponent.
            var cameraTargets = camera.GetComponent<CameraTargetManager>();
            cameraTargets.FollowingCamera = followingCamera;
            cameraTargets.DebugOutput = true;
            var listener = new GameObject("AudioListener", typeof(AudioListener), typeof(FollowCurrentCameraTarget));
            // The listener is not on the camera; it is given the following camera instead.
            listener.GetComponent<FollowCurrentCameraTarget>().FollowingCamera = followingCamera;

            // BuildMap must come before BuildWalking, which reads map.AlfonsStartingPosition.
            var map = BuildMap();
            // The ground is centred on the town's middle, (15, 6); its 200 by 200 box is lowered
            // 0.5, so its top lies at y 0, the height of every object Child places.
            var ground = Child("Ground", null, 15, 6);
            Box(ground, 200, 1, 200).center = new Vector3(0, -0.5f, 0);

            // The walking player manager comes first: its Start registers its mode listener before
            // GameModeManager.Start tells the start mode.
            var walking = Manager<WalkingPlayerManager>();
            var modes = Manager<GameModeManager>();
            var maps = Manager<MapManager>();
            var segments = Manager<SegmentManager>();
            var roads = Manager<RoadTileManager>();
            var vehicles = Manager<VehicleManager>();
            var decorations = Manager<DecorationManager>();
            var limited = Manager<LimitedVersionManager>();
            var iap = Manager<InAppPurchaseController>();
            // The same metadata call as the IAP test screen, here for the purchase controller's
            // ProductId.
            Store.SetMetadata(iap.ProductId, "1,99 €", "Full version", "The whole town", "EUR", 1.99m);
            var minigames = Manager<MinigameManager>();
            // Drags on the ground go to the walking manager only.
            ground.AddComponent<DragRouter>().Listeners = new MonoBehaviour[] { walking };

            maps.StartingMap = map;
            // BuildLots replaces this array: it keeps this order, but moves segments behind the
            // lot managers and residents.
            maps.Listeners = new MonoBehaviour[] { decorations, walking, vehicles, limited, roads, segments };
            maps.DebugOutput = modes.DebugOutput = segments.DebugOutput = roads.DebugOutput = minigames.DebugOutput = true;
            segments.MapManager = maps;
            // Segment changes reach decorations, vehicles, walking and roads; BuildLots adds
            // houses and parks to this array.
            segments.Listeners = new MonoBehaviour[] { decorations, vehicles, walking, roads };
            roads.SegmentManager = segments;
            roads.MinigameManager = minigames;
            roads.LimitedVersionManager = limited;
            decorations.WalkingPlayerManager = walking;

            var ui = new GameObject("UI", typeof(RectTransform), typeof(Canvas), typeof(CanvasOnMainCamera));
            ui.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            ui.GetComponent<Canvas>().planeDistance = 10;
            var canvas = (RectTransform)ui.transform;
            // A ScreenSpaceCamera canvas 10 units in front of its camera, sized Width by Height
            // like the SceneKit screens.
            canvas.sizeDelta = new Vector2(SceneKit.Width, SceneKit.Height);

            // BuildWalking creates WalkingPlayerAgent and CoveringContainer; the camera target
            // lookup and the DistanceDisabler below read both, so this call must come first.
            BuildWalking(walking, map);
            walking.GameModeManager = modes;
            walking.MapManager = maps;
            walking.CameraTargetManager = cameraTargets;
            walking.RoadTileManager = roads;
            walking.LimitedVersionManager = limited;
            walking.HopOffButton = SceneKit.Ui<Button>("HopOffButton", canvas, 420, -300, 120, 120).gameObject;
            // GetComponentInChildren finds the CameraTarget on Alfons's child object, made in
            // BuildWalking.
            followingCamera.Target = walking.WalkingPlayerAgent.GetComponentInChildren<CameraTarget>();

            // Vehicle events reach only the walking manager.
            vehicles.Listeners = new MonoBehaviour[] { walking };
            vehicles.VehiclesContainer = new GameObject("Vehicles");
            vehicles.VehicleAudioSourcePrefab = SceneKit.Prefab(new GameObject("VehicleAudioSource", typeof(AudioSource)));
            vehicles.VehicleAudioBus = "vehicles";
            vehicles.SelfDrivingConfig = new SelfDrivingConfig();
            vehicles.GameModeManager = modes;
            vehicles.MapManager = maps;
            vehicles.RoadTileManager = roads;
            vehicles.WalkingPlayerManager = walking;

            limited.UI = BuildLimitedVersionUI(canvas);
            limited.SpriteFadeCurveAndDuration = SceneKit.Curve(1);
            limited.PurchasedSound = "full_version_purchased";
            limited.CameraTargetManager = cameraTargets;
            limited.WalkingPlayerManager = walking;
            limited.RoadTileManager = roads;
            limited.DebugOutput = iap.DebugOutput = true;

            minigames.FadeOutToMinigameCurveAndDuration = SceneKit.Curve(0.3f);
            minigames.FadeInCurveAndDuration = SceneKit.Curve(0.3f);
            minigames.FadeImage = SceneKit.Ui("FadeImage", canvas, 0, 0, SceneKit.Width, SceneKit.Height).GetComponent<Image>();
            // A full-screen black image at alpha 0, inactive until a fade uses it.
            minigames.FadeImage.color = new Color(0, 0, 0, 0);
            minigames.FadeImage.gameObject.SetActive(false);

            var disabler = walking.CoveringContainer.AddComponent<DistanceDisabler>();
            disabler.ReferenceTransform = walking.WalkingPlayerAgent.transform;
            disabler.Containers = new[] { walking.CoveringContainer.transform };
            // Squared distances: 900 is 30 units, the town's whole length.
            disabler.SquareDistance = 900;
            disabler.CheckPerFrame = 4;
            // BuildLots receives the managers made here and adds those for houses, parks,
            // residents, collectibles and debug.
            BuildLots(map, canvas, walking, modes, maps, segments, roads, vehicles, minigames);
        }

        /// <summary>The town with every DebugMode switch on: all segments open, every lot built, labels shown, vehicles forced to a yellow bus.</summary>
        public static void BuildDebug()
        {
            // Runs the normal Build first; the DebugMode found here is the one BuildLots created.
            Build();
            var d = Object.FindObjectOfType<DebugMode>();
            d.UnlockAllSegments = d.UnlockAllHouses = d.UnlockAllParks = d.BuildAllHouses = d.BuildAllParks = true;
            d.ShowDebugLabels = d.ShowMinigameButton = d.AlwaysUnlockable = true;
            // A second prefab from Car, renamed Bus, becomes the forced vehicle.
            d.ForceVehiclePrefab = Car();
            d.ForceVehiclePrefab.name = "Bus";
            d.ForceVehicleColor = Color.yellow;
        }

        /// <summary>
        /// The lots (houses in A and B, a park in A) with their managers and shared selection panel,
        /// the residents, the collectibles and the debug switches (all off).
        /// </summary>
        static void BuildLots(Map map, RectTransform canvas, WalkingPlayerManager walking, GameModeManager modes, MapManager maps,
            SegmentManager segments, RoadTileManager roads, VehicleManager vehicles, MinigameManager minigames)
        {
            // House lots face the sidewalk south of them: the player stops 1, residents 3 in front.
            map.HouseLotContainer = Child("HouseLots", map.gameObject);
            map.ParkLotContainer = Child("ParkLots", map.gameObject);
            // LotA1's box, 1.6 deep around z 10.9, covers z 10.1 to 11.7, just north of the
            // sidewalk that ends at 10.
            Lot(map.HouseLotContainer, "A", "LotA1", 6.5f, 10.9f, "Residential");
            // LotA2's box covers z 0.4 to 2.0, so its front edge meets the NavMesh strip at z 0 to
            // 0.4.
            Lot(map.HouseLotContainer, "A", "LotA2", 2, 1.2f, "Residential");
            // LotB1 sits at x 16 inside B, on the same z as LotA1.
            Lot(map.HouseLotContainer, "B", "LotB1", 16, 10.9f, "Residential");
            Lot(map.ParkLotContainer, "A", "ParkLotA", 9, 10.9f, "Park");

            var houses = Manager<HouseLotManager>();
            houses.AssemblyMinigameIdentifier = "assembly";
            houses.PaintingMinigameIdentifier = "painting";
            houses.HouseImagePixelsPerUnit = 256;
            // The type and its configs are children of the manager's object, named after what they
            // hold.
            houses.ResidentialType = LotType(houses, "Residential");
            var house = PaintingScene.House();
            // Both house configs share one assembled prefab from PaintingScene.House; only the
            // blue one is unlocked by default.
            Config<HouseConfig>(houses.ResidentialType, "HouseBlue", true).AssembledObjectPrefab = house;
            Config<HouseConfig>(houses.ResidentialType, "HouseRed", false).AssembledObjectPrefab = house;
            var bush = new GameObject("Bush");
            // AdjustYBasedOnZ sits on the child sprite, not on the prefab's root.
            Sprite("BushSprite", bush, 0, 0).AddComponent<AdjustYBasedOnZ>();
            houses.LotContentDecorationPrefabs = new[] { SceneKit.Prefab(bush) };
            // Two z coordinates are given for the decorations.
            houses.LotContentDecorationZCoordinates = new[] { -0.6f, -0.4f };
            var parks = Manager<ParkLotManager>();
            parks.ParkType = LotType(parks, "Park");
            Config<ParkConfig>(parks.ParkType, "Playground", true);

            // One LotContent object with a sprite image becomes the content prefab for both lot
            // managers.
            var content = new GameObject("LotContent").AddComponent<LotContent>();
            content.LotContentImage = Sprite("Image", content.gameObject, 0, 0).GetComponent<SpriteRenderer>();
            var panel = SceneKit.Ui("SelectionPanel", canvas, 0, 0, SceneKit.Width, SceneKit.Height, false).gameObject;
            var background = SceneKit.Ui<Button>("SelectionBackground", panel.transform, 0, 0, SceneKit.Width, SceneKit.Height);
            var buttons = SceneKit.Ui("SelectionButtons", panel.transform, 0, 0, 320, 150, false);
            buttons.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
            // The button is built without a parent and turned into a prefab, and its Button is
            // kept as the prefab's component.
            var button = SceneKit.Prefab(SceneKit.Ui<Button>("SelectionButton", null, 0, 0, 150, 150).gameObject).GetComponent<Button>();
            SceneKit.Prefab(content.gameObject);
            // Both managers get the same panel, buttons, background and manager references through
            // the LotManager base type.
            foreach (var lots in new LotManager[] { houses, parks })
            {
                lots.LotContentPrefab = content.gameObject;
                lots.LotContentDepth = 1.6f;
                lots.SelectionPanel = panel;
                lots.SelectionButtonContainer = buttons;
                lots.SelectionButtonPrefab = button;
                lots.SelectionBackgroundButton = background;
                lots.GameModeManager = modes;
                lots.WalkingPlayerManager = walking;
                lots.MapManager = maps;
                lots.MinigameManager = minigames;
                lots.DebugOutput = true;
            }

            var npcs = Manager<WalkingNPCManager>();
            npcs.WalkingNPCContainer = Child("Residents", null).transform;
            npcs.WalkingNPCPrefab = Resident();
            // Each house gets one or two residents.
            npcs.NPCsPerHouse = new RandomInt(1, 2);
            npcs.HouseLotManager = houses;
            npcs.MapManager = maps;
            npcs.WalkingPlayerManager = walking;
            npcs.RoadTileManager = roads;
            // Houses and residents hold references to each other.
            houses.WalkingNPCManager = npcs;
            // Residents are created inactive; those near the player are switched on.
            var residents = npcs.WalkingNPCContainer.gameObject.AddComponent<DistanceDisabler>();
            residents.ReferenceTransform = walking.WalkingPlayerAgent.transform;
            residents.Containers = new[] { npcs.WalkingNPCContainer };
            residents.SquareDistance = 900;
            residents.CheckPerFrame = 4;
            // The lot managers place saved houses (and their disallowed areas) after the walking
            // player manager has cleared the old ones; the segment manager stays last.
            maps.Listeners = maps.Listeners.Where(l => l != segments).Concat(new MonoBehaviour[] { houses, parks, npcs, segments }).ToArray();
            // Segment listeners become decorations, vehicles, walking, roads, houses, parks.
            segments.Listeners = segments.Listeners.Concat(new MonoBehaviour[] { houses, parks }).ToArray();

            var collectibles = Manager<CollectibleManager>();
            var collectible = Sprite("Collectible", null, 0, 0);
            // The collectible is a sprite with a 1-unit box that stands on y 0.
            Box(collectible, 1, 1, 1);
            collectibles.CollectiblePrefab = SceneKit.Prefab(collectible);
            collectibles.CollectibleContainer = Child("Collectibles", null);
            collectibles.CollectSound = "collectible_collected";
            collectibles.DebugOutput = true;
            walking.CollectibleManager = collectibles;

            // DebugMode gets references to segments, lots, collectibles and vehicles; BuildDebug
            // is what turns its switches on.
            var debugMode = new GameObject("DebugMode").AddComponent<DebugMode>();
            debugMode.SegmentManager = segments;
            debugMode.HouseLotManager = houses;
            debugMode.ParkLotManager = parks;
            debugMode.CollectibleManager = collectibles;
            debugMode.VehicleManager = vehicles;
            var labels = SceneKit.Ui("DebugLabels", canvas, -380, 300, 240, 120, false);
            SceneKit.Ui("DebugLabel", labels, 0, 30, 240, 40, false).gameObject.AddComponent<Text>().text = "Debug";
            // The debug button calls walking.CreateCollectibleAtPlayerPosition.
            SceneKit.Button("CollectibleButton", labels, 0, -30, walking.CreateCollectibleAtPlayerPosition, 60, 60);
            debugMode.DebugLabels = labels.gameObject;
            debugMode.MinigameButton = SceneKit.Ui<Button>("MinigameButton", canvas, -440, -300, 80, 80).gameObject;
        }

        /// <summary>A tappable lot under its segment's child of the container, with a fixed identifier for its save keys.</summary>
        static void Lot(GameObject container, string segment, string name, float x, float z, string type)
        {
            // Reuses the segment child if an earlier Lot call made one: LotA1 and LotA2 share A,
            // while the park container gets its own A.
            var parent = container.GetChildren().FirstOrDefault(c => c.name == segment);
            // Box is 2 wide, 1 high and 1.6 deep, centred on the lot, with its bottom at y 0.
            var lot = Box(Child(name, parent ? parent : Child(segment, container), x, z), 2, 1, 1.6f).gameObject.AddComponent<Lot>();
            lot.AllowedTypes = new[] { type };
            // The identifier equals the object name, so renaming a lot changes the keys under
            // which it is saved.
            lot.gameObject.AddComponent<UniqueIdentifier>().Identifier = name;
            // Every part gets the lot's own x and z because Child sets world positions.
            lot.LotSprite = Sprite("LotSprite", lot.gameObject, x, z);
            lot.LotContentContainer = Child("Content", lot.gameObject, x, z);
            lot.Highlight = Sprite("Highlight", lot.gameObject, x, z);
            lot.Highlight.SetActive(false);
            // The temporary Animator hiding the stairs until a house is built.
            Child("Stairs", lot.gameObject, x, z).AddComponent<Animator>().enabled = false;
        }

        static LotContentType LotType(Component manager, string name)
        {
            var type = Child(name, manager.gameObject).AddComponent<LotContentType>();
            type.Name = name;
            return type;
        }

        static T Config<T>(LotContentType type, string name, bool unlocked) where T : LotContentConfig
        {
            var config = Child(name, type.gameObject).AddComponent<T>();
            config.PreviewImage = SceneKit.Blank(200, 200);
            config.UnlockedByDefault = unlocked;
            return config;
        }

        /// <summary>The resident prefab: walks the sidewalks and crossings, its body flips to where it walks.</summary>
        static GameObject Resident()
        {
            var resident = new GameObject("Resident");
            var agent = resident.AddComponent<NavMeshAgent>();
            // Residents walk only Sidewalk and Crossing areas, the same mask Alfons gets.
            agent.areaMask = Mask("Sidewalk", "Crossing");
            // With updateRotation off, the agent never turns the object; direction shows only
            // through TransformToFlip.
            agent.updateRotation = false;
            // The prefab's agent starts disabled.
            agent.enabled = false;
            var npc = resident.AddComponent<WalkingNPC>();
            npc.Animator = resident.AddComponent<Animator>();
            npc.TransformToFlip = Sprite("Body", resident, 0, 0).transform;
            npc.ChangeSpriteColor = new[] { Color.red, Color.green, Color.blue };
            npc.HelloSound = "resident_hello";
            npc.ExitHouseSound = "resident_exit_house";
            npc.EnterHouseSound = "resident_enter_house";
            return SceneKit.Prefab(resident);
        }

        /// <summary>The map: per segment its allowed area, road tile, decorations and waypoints.</summary>
        static Map BuildMap()
        {
            var map = new GameObject("Town").AddComponent<Map>();
            // Only A is open at the start, and A and B belong to the free version.
            map.SegmentsUnlockedAtStart = new[] { "A" };
            map.LimitedVersionSegments = new[] { "A", "B" };
            map.AllowedAreaContainer = Child("AllowedAreas", map.gameObject);
            map.RoadTileContainer = Child("RoadTiles", map.gameObject);
            map.DecorationContainer = Child("Decorations", map.gameObject);
            map.WaypointContainer = Child("Waypoints", map.gameObject);
            map.LimitedVersionGateContainer = Child("LimitedVersionGates", map.gameObject);
            // (3, 9) lies on the north sidewalk, z 8 to 10.
            map.AlfonsStartingPosition = Child("AlfonsStartingPosition", map.gameObject, 3, 9).transform;
            // Below the ground's top, so taps reach the ground; the walking check casts down from y 0.
            var allowed = Box(Child("LimitedVersionAllowedArea", map.gameObject, 10, 6), 20, 1, 12);
            allowed.center = new Vector3(0, -1.5f, 0);
            // The box spans x 0 to 20 and z 0 to 12, so it covers A and B but not C.
            map.LimitedVersionAllowedArea = allowed;

            // One car prefab serves every waypoint in the map.
            var car = Car();
            for (var i = 0; i < Segments.Length; i++)
            {
                var name = Segments[i];
                // West edges: A 0, B 10, C 20.
                var west = i * SegmentWidth;
                // The allowed area covers the whole segment: for B, x 10 to 20 and z 0 to 12.
                Area(Child(name, map.AllowedAreaContainer), "AllowedArea", west + SegmentWidth / 2, 6, SegmentWidth, 12);
                var tiles = Child(name, map.RoadTileContainer);
                var tile = Tile(tiles, west + SegmentWidth / 2);
                var decorations = Child(name, map.DecorationContainer);
                // In each segment a tree stands on the north grass at z 11, and a house on the
                // south grass at z 1.
                Sprite("Tree", decorations, west + 3, 11);
                Sprite("House", decorations, west + 7, 1);
                var waypoints = Child(name, map.WaypointContainer);
                // Every segment has a waypoint near its east edge, at x 9, 19 and 29.
                Waypoint(waypoints, name, west + SegmentWidth - 1, car);
                if (i == 0)
                {
                    tile.gameObject.name = "CrossingTile";
                    // The visual and the Crossing sit at (5, 6), the centre of the crossing area.
                    tile.CrossingVisual = Sprite("CrossingVisual", tile.gameObject, 5, 6);
                    var crossing = Child("Crossing", tile.gameObject, 5, 6).AddComponent<Crossing>();
                    crossing.RoadTile = tile;
                    crossing.DebugOutput = true;
                    // A kiosk on the south sidewalk: a decoration whose area is not walkable.
                    Area(Sprite("Kiosk", decorations, 8, 3), "KioskArea", 8, 3, 1, 1);
                    // A also gets a waypoint near its west edge, at x 1.
                    Waypoint(waypoints, name, west + 1, car);
                }
                else
                {
                    // B and C get their unlockers 1 past their west edges, at x 11 and 21.
                    Unlocker(tiles, name, west + 1);
                }
            }

            // The gate stands at x 19.5, half a unit before C begins; its box is 1 wide and 4
            // deep, spanning z 4 to 8, the road.
            var gate = Box(Sprite("LimitedVersionGate", map.LimitedVersionGateContainer, 19.5f, 6), 1, 2, 4).gameObject.AddComponent<LimitedVersionGate>();
            gate.CameraTarget = Child("CameraTarget", gate.gameObject, 19.5f, 6).AddComponent<CameraTarget>();
            gate.CameraTarget.Size = 2;
            gate.TransformToFollow = gate.transform;
            return map;
        }

        /// <summary>Alfons with his agent, inner object and camera target; the coverings over the map.</summary>
        static void BuildWalking(WalkingPlayerManager walking, Map map)
        {
            // Alfons starts at the map's starting position, on the ground plane.
            var alfons = Child("Alfons", null, map.AlfonsStartingPosition.position.x, map.AlfonsStartingPosition.position.z);
            var navMeshAgent = alfons.AddComponent<NavMeshAgent>();
            navMeshAgent.areaMask = Mask("Sidewalk", "Crossing");
            navMeshAgent.updateRotation = false;
            var agent = alfons.AddComponent<WalkingPlayerAgent>();
            // The inner sprite and the camera target are placed at Alfons's own spot.
            agent.InnerObject = Sprite("InnerObject", alfons, alfons.transform.position.x, alfons.transform.position.z);
            agent.InnerObject.AddComponent<Animator>();
            Child("CameraTarget", alfons, alfons.transform.position.x, alfons.transform.position.z).AddComponent<CameraTarget>();
            walking.WalkingPlayerAgent = agent;
            walking.CharacterSoundConfig = walking.gameObject.AddComponent<CharacterSoundConfig>();
            walking.CharacterSoundConfig.Hello = "alfons_hello";

            walking.DisallowedAreasContainer = Child("DisallowedAreas", walking.gameObject);
            walking.CoveringContainer = Child("Coverings", null);
            walking.CoveringPrefabs = new[] { SceneKit.Prefab(Sprite("Covering", null, 0, 0)) };
            // Coverings use a 4 by 4 grid with an extra 8 in width and height.
            walking.CoveringGridWidth = walking.CoveringGridHeight = 4;
            walking.CoveringAreaExtraWidth = walking.CoveringAreaExtraHeight = 8;
            // Each covering's x, y and z get a random offset between -0.5 and 0.5.
            walking.CoveringXOffset = walking.CoveringZOffset = walking.CoveringYOffset = new RandomFloat(-0.5f, 0.5f);
            walking.CoveringFadeOutCurveAndDuration = SceneKit.Curve(1);
            walking.LimitedVersionGateRadius = 3;
            walking.JumpingInTheCarBaseCurve = walking.JumpingOutOfTheCarBaseCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            // The extra curve rises to 1 at half time and falls back, scaled by an offset of one
            // unit along z.
            walking.JumpingInTheCarExtraCurve = walking.JumpingOutOfTheCarExtraCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            walking.JumpingInTheCarExtraOffset = walking.JumpingOutOfTheCarExtraOffset = new Vector3(0, 0, 1);
        }

        /// <summary>The limited-version panels: the small one over a gate, the big one with buy and restore, the messages.</summary>
        static LimitedVersionUI BuildLimitedVersionUI(RectTransform canvas)
        {
            var ui = SceneKit.Ui("LimitedVersionUI", canvas, 0, 0, SceneKit.Width, SceneKit.Height, false).gameObject.AddComponent<LimitedVersionUI>();
            ui.SmallPanel = SceneKit.Ui("SmallPanel", ui, 0, 0, SceneKit.Width, SceneKit.Height, false).gameObject;
            ui.SmallPanelBackgroundButton = SceneKit.Ui<Button>("SmallPanelBackground", ui.SmallPanel.transform, 0, 0, SceneKit.Width, SceneKit.Height);
            // The bubble sits 120 above what it follows.
            ui.SmallPanelFollowingRectTransform = SceneKit.Ui<FollowingRectTransform>("SmallPanelBubble", ui.SmallPanel.transform, 0, 0, 240, 160);
            ui.SmallPanelFollowingRectTransform.AnchoredPositionOffset = new Vector2(0, 120);
            ui.SmallPanelButton = SceneKit.Ui<Button>("SmallPanelButton", ui.SmallPanelFollowingRectTransform, 0, 0, 200, 100);
            ui.SmallPanel.SetActive(false);

            ui.BigPanel = SceneKit.Ui("BigPanel", ui, 0, 0, SceneKit.Width, SceneKit.Height, false).gameObject;
            ui.BigPanelBackgroundButton = SceneKit.Ui<Button>("BigPanelBackground", ui.BigPanel.transform, 0, 0, SceneKit.Width, SceneKit.Height);
            ui.BigPanelCloseButton = SceneKit.Ui<Button>("BigPanelCloseButton", ui.BigPanel.transform, 300, 250, 60, 60);
            // Buy and restore use PressAndHoldButton instead of a plain Button.
            ui.BuyButton = SceneKit.Ui<PressAndHoldButton>("BuyButton", ui.BigPanel.transform, -120, -150, 200, 100);
            ui.RestoreButton = SceneKit.Ui<PressAndHoldButton>("RestoreButton", ui.BigPanel.transform, 120, -150, 200, 100);
            ui.PriceLabel = SceneKit.Ui("PriceLabel", ui.BigPanel.transform, 0, 0, 200, 60, false).gameObject.AddComponent<Text>();
            ui.BigPanel.SetActive(false);

            ui.FullVersionUnlockedPanel = Message(ui, "FullVersionUnlockedPanel");
            ui.NoPreviousPurchasePanel = Message(ui, "NoPreviousPurchasePanel");
            ui.PurchaseFailedPanel = Message(ui, "PurchaseFailedPanel");
            ui.NoInternetPanel = Message(ui, "NoInternetPanel");
            ui.PleaseWaitPanel = Message(ui, "PleaseWaitPanel");
            return ui;
        }

        static GameObject Message(LimitedVersionUI ui, string name)
        {
            // Each message is 400 by 200 and centred; it starts inactive.
            var panel = SceneKit.Ui(name, ui, 0, 0, 400, 200).gameObject;
            panel.SetActive(false);
            return panel;
        }

        /// <summary>The vehicle prefab: self-driving at first, driven by the player once tapped.</summary>
        static GameObject Car()
        {
            var car = new GameObject("Car");
            Box(car, 2, 1, 2);
            var navMeshAgent = car.AddComponent<NavMeshAgent>();
            // Cars drive only on Road and Crossing areas, never on sidewalks.
            navMeshAgent.areaMask = Mask("Road", "Crossing");
            navMeshAgent.updateRotation = false;
            navMeshAgent.speed = 4;
            // Speed 4 is set on the prefab's agent, which starts disabled.
            navMeshAgent.enabled = false;
            var agent = car.AddComponent<VehicleAgent>();
            agent.TransformToRotate = new[] { Sprite("Body", car, 0, 0).transform };
            agent.Driver = Sprite("Driver", car, 0, 0);
            agent.ChatBubble = Sprite("ChatBubble", car, 0, 1.5f);
            agent.BrakingSound = "car_braking";
            agent.RandomSound = "car_horn";
            car.AddComponent<SelfDrivingVehicleControl>();
            // PlayerVehicleControl starts disabled, while SelfDrivingVehicleControl is left on.
            car.AddComponent<PlayerVehicleControl>().enabled = false;
            // The car's camera target has size 2, like the gate's.
            Child("CameraTarget", car).AddComponent<CameraTarget>().Size = 2;
            return SceneKit.Prefab(car);
        }

        static RoadTile Tile(GameObject segment, float x)
        {
            // Tiles lie on z 6, the middle of the road.
            var tile = Child("RoadTile", segment, x, 6).AddComponent<RoadTile>();
            tile.LockedVisual = Sprite("LockedVisual", tile.gameObject, x, 6);
            tile.UnlockedVisual = Sprite("UnlockedVisual", tile.gameObject, x, 6);
            return tile;
        }

        static void Unlocker(GameObject segment, string name, float x)
        {
            // The unlocker's box is 2 by 1 by 2 at the unlocker's spot on the road.
            var unlocker = Box(Sprite("RoadUnlocker" + name, segment, x, 6), 2, 1, 2).gameObject.AddComponent<RoadUnlocker>();
            unlocker.SegmentName = name;
            unlocker.LimitedVersionLock = Sprite("LimitedVersionLock", unlocker.gameObject, x, 6);
        }

        static void Waypoint(GameObject segment, string name, float x, GameObject car)
        {
            var waypoint = Child("Waypoint", segment, x, 6).AddComponent<SelfDrivingWaypoint>();
            waypoint.SegmentName = name;
            // Each waypoint has a single vehicle config: the shared car in red.
            waypoint.Vehicles = new[] { new SelfDrivingWaypoint.VehicleConfig { Prefab = car, Color = Color.red } };
        }

        /// <summary>A RectangularArea with the bounds the editor serialised.</summary>
        static RectangularArea Area(GameObject parent, string name, float x, float z, float width, float height)
        {
            var area = Child(name, parent, x, z).AddComponent<RectangularArea>();
            area.Width = width;
            area.Height = height;
            // Bounds are centre plus or minus half the size: for B, x 15 and width 10 give 10 to
            // 20.
            area.MinX = x - width / 2;
            area.MaxX = x + width / 2;
            area.MinZ = z - height / 2;
            area.MaxZ = z + height / 2;
            return area;
        }

        static BoxCollider Box(GameObject go, float x, float y, float z)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(x, y, z);
            // A centre at half the height puts the box's bottom on the object's origin: height 1
            // spans y 0 to 1.
            box.center = new Vector3(0, y / 2, 0);
            return box;
        }

        static GameObject Sprite(string name, GameObject parent, float x, float z)
        {
            var go = Child(name, parent, x, z);
            go.AddComponent<SpriteRenderer>().sprite = SceneKit.Blank();
            return go;
        }

        /// <summary>An object at (x, 0, z) on the ground, under the parent (or a root).</summary>
        static GameObject Child(string name, GameObject parent, float x = 0, float z = 0)
        {
            var go = new GameObject(name);
            // Unity's object check: a null or destroyed parent leaves the object at the root.
            if (parent)
            {
                go.transform.SetParent(parent.transform, false);
            }
            // This sets the world position, not the local one, so x and z are town coordinates
            // whatever the parent's placement.
            go.transform.position = new Vector3(x, 0, z);
            return go;
        }

        static T Manager<T>() where T : Component
        {
            // The object is named after the type, and its constructor adds the component that
            // GetComponent returns.
            return new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
        }

        static int Mask(params string[] areas)
        {
            // Each area's index sets one bit: areas at indices 3 and 4 would give 8 | 16 = 24.
            return areas.Aggregate(0, (mask, area) => mask | 1 << NavMesh.GetAreaFromName(area));
        }
    }
}
