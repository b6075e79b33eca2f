/*
 * Builds the fruit picking minigame under a root that carries FruitPickingManager. The variant is
 * set to apple, and apple and pear prefabs are registered. TreeArt adds components that adjust the
 * crown's sprite, the crown's height and the trunk's position per variant. The tree gets eight
 * fruit positions, the basket six slots, and two characters are created with feeding targets
 * inside the dragging container. The ordering rules match BerryPickingScene: the container is set
 * before Character is called, and it is moved after the characters.
 */
using UnityEngine;

namespace Elnetec.Example
{
    /// <summary>The fruit picking minigame: six apples on a tree of eight spots, a basket of six slots, Alfons and Milla.</summary>
    public static class FruitPickingScene
    {
        public static void Build()
        {
            var manager = SceneKit.MinigameRoot<FruitPickingManager>("FruitPicking");
            // "apple" is one of the keys used in FruitPrefabs and in TreeArt's variant lists
            // below.
            manager.Variant = "apple";
            manager.FruitPrefabs = new[]
            {
                new GameObjectVariant { Variant = "apple", GameObject = BerryPickingScene.Pickable("Apple", 50) },
                new GameObjectVariant { Variant = "pear", GameObject = BerryPickingScene.Pickable("Pear", 50) },
            };
            // The art is added before the Tree object, so it comes earlier among the manager's
            // children and is drawn behind it.
            TreeArt(manager);
            var tree = SceneKit.Ui("Tree", manager, -200, 100, 400, 380);
            for (var i = 0; i < 8; i++)
            {
                // The positions form a 4 by 2 grid: x is -120, -40, 40 or 120, and y is 120 or 30.
                // For example, i = 5 lands at (-40, 30).
                SceneKit.Ui("FruitPosition", tree, -120 + 80 * (i % 4), 120 - 90 * (i / 4), 10, 10, false);
            }
            manager.Tree = tree.gameObject;
            // Six fruits are placed among the eight positions, with MinDistance 60.
            manager.NumberOfFruits = 6;
            manager.MinDistance = 60;

            var basket = SceneKit.Ui("Basket", manager, 250, -120, 300, 150);
            manager.FruitsInBasketContainer = SceneKit.Ui("FruitsInBasket", basket, 0, 0, 10, 10, false).gameObject;
            for (var i = 0; i < 6; i++)
            {
                // The six slots form a 3 by 2 grid: x is -80, 0 or 80, and y is 30 or -30.
                SceneKit.Ui("Slot", manager.FruitsInBasketContainer.transform, -80 + 80 * (i % 3), 30 - 60 * (i / 3), 10, 10, false);
            }
            manager.FlyToBasketAnimationCurveAndDuration = SceneKit.Curve(0.6f);

            manager.DraggingContainer = SceneKit.Ui("DraggingContainer", manager, 0, 0, SceneKit.Width, SceneKit.Height, false);
            manager.Characters = new[] { Character(manager, "Alfons", -350), Character(manager, "Milla", -100) };
            // The characters were added after the container, so this moves it after them again.
            manager.DraggingContainer.SetAsLastSibling();
            manager.FruitScaleDownCurveAndDuration = SceneKit.Curve(0.4f);
            SceneKit.Button("CloseButton", manager, 470, 340, manager.CloseButtonPressed, 60, 60);

            manager.CharacterEatingSound = "fruit_character_eating";
            manager.ShakeOnTreeSound = "fruit_shake_tree";
            manager.ShakeInBasketSound = "fruit_shake_basket";
            manager.PickFromTreeSound = "fruit_pick_tree";
            manager.PickFromBasketSound = "fruit_pick_basket";
            manager.DropBackIntoBasketSound = "fruit_back_to_basket";
        }

        /// <summary>The tree's art behind it, per variant: the crown's sprite and height, the trunk's offset.</summary>
        static void TreeArt(FruitPickingManager manager)
        {
            var crown = SceneKit.Art("TreeCrown", manager, -200, 200, 440, 260);
            var sprites = crown.gameObject.AddComponent<AdjustImageVariant>();
            sprites.Manager = manager;
            // Each crown sprite is a blank of the crown's 440 by 260 size, with a name to match
            // its variant.
            sprites.Variants = new[] { new SpriteVariant { Variant = "apple", Sprite = Named("apple_crown") }, new SpriteVariant { Variant = "pear", Sprite = Named("pear_crown") } };
            var height = crown.gameObject.AddComponent<AdjustAnchoredPositionVariant>();
            height.Manager = manager;
            // Only the pear has an entry, 40 higher. The apple has no position entry.
            height.Variants = new[] { new AnchoredPositionVariant { Variant = "pear", AnchoredPosition = new Vector2(0, 40) } };
            var trunk = SceneKit.Art("TreeTrunk", manager, -200, -100, 80, 200).gameObject.AddComponent<AdjustLocalPositionVariant>();
            trunk.Manager = manager;
            // The trunk shifts 15 to the right for the pear only.
            trunk.Variants = new[] { new LocalPositionVariant { Variant = "pear", LocalPosition = new Vector3(15, 0, 0) } };
        }

        /// <summary>
        /// Returns a blank 440 by 260 sprite that carries the given name.
        /// </summary>
        static Sprite Named(string name)
        {
            var sprite = SceneKit.Blank(440, 260);
            sprite.name = name;
            return sprite;
        }

        /// <summary>A character walking in from below; its feeding target lies in the dragging container, above its head.</summary>
        static FruitPickingManager.CharacterConfig Character(FruitPickingManager manager, string name, float x)
        {
            // The character stands at y -260, and its feeding target at -180 is 80 above it.
            var character = SceneKit.Character(name, manager, x, -260);
            return new FruitPickingManager.CharacterConfig
            {
                Transform = character.transform,
                CharacterAnimator = character,
                CharacterVariations = SceneKit.Variations(character.gameObject, name.ToLowerInvariant()),
                Renderer = character.GetComponent<SpriteRenderer>(),
                OffscreenLocalPosition = new Vector3(x, -600, 0),
                MoveInCurveAndDuration = SceneKit.Curve(1f),
                FeedingTarget = SceneKit.Ui(name + "FeedingTarget", manager.DraggingContainer, x, -180, 10, 10, false),
            };
        }
    }
}
