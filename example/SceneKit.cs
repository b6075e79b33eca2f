using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// Shared helpers of the scene builders: what the editor would hold for a scene (camera, canvas,
    /// UI objects, inspector-wired events, curves, blank placeholder art, prefabs).
    /// </summary>
    public static class SceneKit
    {
        public const float Width = 1024, Height = 768;

        /// <summary>The main camera and a screen-sized canvas whose root holds the component T.</summary>
        public static T MinigameRoot<T>(string name) where T : Component
        {
            var camera = MainCamera();
            var root = ScreenCanvas(name);
            root.GetComponent<Canvas>().worldCamera = camera;
            return root.gameObject.AddComponent<T>();
        }

        /// <summary>The orthographic main camera over the 1024x768 screen.</summary>
        public static Camera MainCamera()
        {
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(Width / 2, Height / 2, -10);
            camera.GetComponent<Camera>().orthographicSize = Height / 2;
            return camera.GetComponent<Camera>();
        }

        /// <summary>A screen-sized root canvas, not yet pointed at a camera.</summary>
        public static RectTransform ScreenCanvas(string name)
        {
            var rt = (RectTransform)new GameObject(name, typeof(RectTransform), typeof(Canvas)).transform;
            rt.sizeDelta = new Vector2(Width, Height);
            rt.position = new Vector3(Width / 2, Height / 2, 0);
            return rt;
        }

        /// <summary>A UI object at (x, y) relative to its parent's pivot, with a blank image (a root, e.g. for a prefab, without parent).</summary>
        public static RectTransform Ui(string name, Component parent, float x, float y, float w = 100, float h = 100, bool image = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            if (parent != null)
            {
                rt.SetParent(parent.transform, false);
            }
            rt.sizeDelta = new Vector2(w, h);
            rt.anchoredPosition = new Vector2(x, y);
            if (image)
            {
                go.AddComponent<Image>().sprite = Blank((int)w, (int)h);
            }
            return rt;
        }

        /// <summary>Decoration: a UI object with a blank image that lets taps through.</summary>
        public static RectTransform Art(string name, Component parent, float x, float y, float w, float h)
        {
            var art = Ui(name, parent, x, y, w, h);
            art.GetComponent<Image>().raycastTarget = false;
            return art;
        }

        /// <summary>An object that starts inactive.</summary>
        public static GameObject Hidden(Component component)
        {
            component.gameObject.SetActive(false);
            return component.gameObject;
        }

        public static T Ui<T>(string name, Component parent, float x, float y, float w = 100, float h = 100) where T : Component
        {
            return Ui(name, parent, x, y, w, h).gameObject.AddComponent<T>();
        }

        /// <summary>A button wired in the "inspector" to a handler of a scene object.</summary>
        public static Button Button(string name, Component parent, float x, float y, UnityAction onClick, float w = 100, float h = 100)
        {
            var button = Ui<Button>(name, parent, x, y, w, h);
            UnityEventTools.AddVoidPersistentListener(button.onClick, onClick);
            return button;
        }

        public static void OnClick(Component target, UnityAction onClick)
        {
            var button = target.gameObject.AddComponent<Button>();
            UnityEventTools.AddVoidPersistentListener(button.onClick, onClick);
        }

        public static Sprite Blank(int w = 4, int h = 4)
        {
            var texture = new Texture2D(Mathf.Max(1, w), Mathf.Max(1, h));
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        }

        public static CurveAndDuration Curve(float duration)
        {
            return new CurveAndDuration { Curve = AnimationCurve.EaseInOut(0, 0, 1, 1), Duration = duration };
        }

        /// <summary>Turns a built object into a prefab asset: it stays out of the scene until instantiated.</summary>
        public static GameObject Prefab(GameObject go)
        {
            Engine.MakePrefab(go);
            return go;
        }

        /// <summary>A burst of UI particles under the parent.</summary>
        public static RectTransformParticles Particles(string name, Component parent, float x = 0, float y = 0)
        {
            var particles = Ui(name, parent, x, y, 10, 10, false).gameObject.AddComponent<RectTransformParticles>();
            particles.ParticleSprite = Blank();
            return particles;
        }

        /// <summary>A rope of links with Rigidbodies from one local point to another; child 0 lies at from.</summary>
        public static GameObject Rope(Component parent, int links, Vector2 from, Vector2 to)
        {
            var rope = Ui("Rope", parent, 0, 0, 10, 10, false);
            for (var i = 0; i < links; i++)
            {
                var p = Vector2.Lerp(from, to, i / (links - 1f));
                var link = Ui("Link", rope, p.x, p.y, 12, 12);
                link.GetComponent<Image>().raycastTarget = false;
                link.gameObject.AddComponent<Rigidbody>();
            }
            return rope.gameObject;
        }

        /// <summary>A character with an Animator and a renderer, driven by CharacterAnimator.</summary>
        public static CharacterAnimator Character(string name, Component parent, float x, float y)
        {
            var character = Ui(name, parent, x, y, 120, 200);
            character.gameObject.AddComponent<Animator>();
            character.gameObject.AddComponent<SpriteRenderer>().sprite = Blank();
            return character.gameObject.AddComponent<CharacterAnimator>();
        }

        /// <summary>The look variations of a character, each with its sound config prefab.</summary>
        public static CharacterVariations Variations(GameObject on, params string[] looks)
        {
            var variations = on.AddComponent<CharacterVariations>();
            variations.Variations = new CharacterVariations.Config[looks.Length];
            for (var i = 0; i < looks.Length; i++)
            {
                var config = new GameObject(looks[i] + "Sounds").AddComponent<CharacterSoundConfig>();
                config.Hello = looks[i] + "_hello";
                config.Thoughtful = looks[i] + "_thoughtful";
                config.Wohoo = looks[i] + "_wohoo";
                config.Laughter = looks[i] + "_laughter";
                config.Satisfied = looks[i] + "_satisfied";
                variations.Variations[i] = new CharacterVariations.Config
                {
                    Material = new Material(Shader.Find("Sprites/Default")) { name = looks[i] },
                    CharacterSoundConfigPrefab = Prefab(config.gameObject),
                    Scale = Vector3.one,
                };
            }
            return variations;
        }

        /// <summary>A PopinCharacter that slides in from below the screen.</summary>
        public static PopinCharacter PopinCharacter(Component parent, float x, float y)
        {
            var holder = Ui("PopinCharacter", parent, x, y, 10, 10, false);
            var character = Character("Character", holder, 0, 0);
            var popin = holder.gameObject.AddComponent<PopinCharacter>();
            popin.CharacterTransform = character.transform;
            popin.CharacterAnimator = character;
            popin.CharacterRenderer = character.GetComponent<SpriteRenderer>();
            popin.CharacterVariations = Variations(holder.gameObject, "girl", "boy");
            popin.CharacterOffscreenLocalPositionOffset = new Vector3(0, -400, 0);
            popin.SlideInCurveAndDuration = Curve(0.5f);
            popin.SlideOutCurveAndDuration = Curve(0.5f);
            popin.WaitAfterWaving = 1;
            return popin;
        }
    }
}
