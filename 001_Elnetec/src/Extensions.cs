using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Elnetec
{
    public static class Extensions
    {
        public enum RotationAxis
        {
            X,
            Y,
            Z
        }

        // Sound. The string is a Master Audio sound group name.

        public static void PlaySoundGroup(this string soundGroup, float delay = 0f)
        {
            MasterAudio.PlaySoundAndForget(soundGroup, 1f, null, delay);
        }

        /// <summary>
        /// The result gives access to the playing variation, so pitch and volume can be driven
        /// afterwards.
        /// </summary>
        public static PlaySoundResult PlaySoundGroupAndRemember(this string soundGroup, float volume = 1f)
        {
            return MasterAudio.PlaySound(soundGroup, volume);
        }

        public static PlaySoundResult PlaySoundGroup3DAndRemember(this string soundGroup, Transform sourceTransform)
        {
            return MasterAudio.PlaySound3DAtTransform(soundGroup, sourceTransform);
        }

        public static void PlaySoundGroup3DAtPosition(this string soundGroup, Vector3 position)
        {
            MasterAudio.PlaySound3DAtVector3AndForget(soundGroup, position);
        }

        public static void StopPlayingSoundGroup(this string soundGroup, float fadeOut = 0f)
        {
            if (fadeOut > 0f)
            {
                MasterAudio.FadeOutAllOfSound(soundGroup, fadeOut);
            }
            else
            {
                MasterAudio.StopAllOfSound(soundGroup);
            }
        }

        // Coroutine helpers. Each runs on the given behaviour, so it ends with it.

        public static Coroutine CallAfterDelay(this MonoBehaviour behaviour, float seconds, Action action)
        {
            return behaviour.StartCoroutine(DelayedCall(new WaitForSeconds(seconds), action));
        }

        public static Coroutine CallAfterFrames(this MonoBehaviour behaviour, int frames, Action action)
        {
            return behaviour.StartCoroutine(CallAfterFramesCoroutine(frames, action));
        }

        public static Coroutine CallNextFrame(this MonoBehaviour behaviour, Action action)
        {
            return behaviour.CallAfterFrames(1, action);
        }

        public static Coroutine CallAtEndOfFrame(this MonoBehaviour behaviour, Action action)
        {
            return behaviour.StartCoroutine(DelayedCall(new WaitForEndOfFrame(), action));
        }

        public static void StopCoroutineIfNotNull(this MonoBehaviour behaviour, Coroutine coroutine)
        {
            if (coroutine != null)
            {
                behaviour.StopCoroutine(coroutine);
            }
        }

        static IEnumerator DelayedCall(YieldInstruction wait, Action action)
        {
            yield return wait;
            action();
        }

        static IEnumerator CallAfterFramesCoroutine(int frames, Action action)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            action();
        }

        // Tweens. Each returns a coroutine that eases from the value found when it starts running
        // to the target, then calls done. Curves may overshoot, so positions and sizes are
        // interpolated unclamped.

        public static IEnumerator AnimateAnchoredPosition(this RectTransform rectTransform, Vector2 target, CurveAndDuration curveAndDuration, Action done = null)
        {
            return rectTransform.AnimateAnchoredPosition(target, curveAndDuration.Duration, curveAndDuration.Curve, done);
        }

        public static IEnumerator AnimateAnchoredPosition(this RectTransform rectTransform, Vector2 target, float duration, AnimationCurve curve = null, Action done = null)
        {
            return Tween(() =>
            {
                var start = rectTransform.anchoredPosition;
                return t => rectTransform.anchoredPosition = Vector2.LerpUnclamped(start, target, t);
            }, duration, curve, done);
        }

        public static IEnumerator AnimateLocalPosition(this Transform transform, Vector3 target, CurveAndDuration curveAndDuration, Action done = null)
        {
            return Tween(() =>
            {
                var start = transform.localPosition;
                return t => transform.localPosition = Vector3.LerpUnclamped(start, target, t);
            }, curveAndDuration.Duration, curveAndDuration.Curve, done);
        }

        public static IEnumerator AnimatePosition(this Transform transform, Vector3 target, float duration)
        {
            return transform.AnimatePosition(target, duration, null, null);
        }

        public static IEnumerator AnimatePosition(this Transform transform, Vector3 target, CurveAndDuration curveAndDuration, Action done = null)
        {
            return transform.AnimatePosition(target, curveAndDuration.Duration, curveAndDuration.Curve, done);
        }

        static IEnumerator AnimatePosition(this Transform transform, Vector3 target, float duration, AnimationCurve curve, Action done)
        {
            return Tween(() =>
            {
                var start = transform.position;
                return t => transform.position = Vector3.LerpUnclamped(start, target, t);
            }, duration, curve, done);
        }

        public static IEnumerator AnimateScale(this Transform transform, Vector3 target, CurveAndDuration curveAndDuration, Action done = null)
        {
            return transform.AnimateScale(target, curveAndDuration.Duration, curveAndDuration.Curve, done);
        }

        public static IEnumerator AnimateScale(this Transform transform, Vector3 target, float duration, Action done)
        {
            return transform.AnimateScale(target, duration, null, done);
        }

        public static IEnumerator AnimateScale(this Transform transform, Vector3 target, float duration, AnimationCurve curve)
        {
            return transform.AnimateScale(target, duration, curve, null);
        }

        static IEnumerator AnimateScale(this Transform transform, Vector3 target, float duration, AnimationCurve curve, Action done)
        {
            return Tween(() =>
            {
                var start = transform.localScale;
                return t => transform.localScale = Vector3.LerpUnclamped(start, target, t);
            }, duration, curve, done);
        }

        /// <summary>
        /// Turns the local Euler angle on the axis to the given angle. Angles beyond 360 make
        /// whole turns (wheels).
        /// </summary>
        public static IEnumerator AnimateRotation(this Transform transform, float angle, CurveAndDuration curveAndDuration, RotationAxis axis, Action done = null)
        {
            return transform.AnimateRotation(angle, curveAndDuration.Duration, curveAndDuration.Curve, axis, done);
        }

        public static IEnumerator AnimateRotation(this Transform transform, float angle, float duration, AnimationCurve curve, RotationAxis axis)
        {
            return transform.AnimateRotation(angle, duration, curve, axis, null);
        }

        static IEnumerator AnimateRotation(this Transform transform, float angle, float duration, AnimationCurve curve, RotationAxis axis, Action done)
        {
            return Tween(() =>
            {
                var euler = transform.localEulerAngles;
                // Read as -180..180, so 350 counts as -10 and a small negative target is reached
                // without a full turn.
                var start = Mathf.DeltaAngle(0f, euler[(int)axis]);
                return t =>
                {
                    euler[(int)axis] = Mathf.LerpUnclamped(start, angle, t);
                    transform.localEulerAngles = euler;
                };
            }, duration, curve, done);
        }

        public static IEnumerator AnimateRotation(this Transform transform, Quaternion target, CurveAndDuration curveAndDuration)
        {
            return Tween(() =>
            {
                var start = transform.localRotation;
                return t => transform.localRotation = Quaternion.SlerpUnclamped(start, target, t);
            }, curveAndDuration.Duration, curveAndDuration.Curve, null);
        }

        /// <summary>
        /// Tweens the rect's height with SetSizeWithCurrentAnchors.
        /// </summary>
        public static IEnumerator AnimateHeight(this RectTransform rectTransform, float height, CurveAndDuration curveAndDuration, Action done = null)
        {
            return rectTransform.AnimateHeight(height, curveAndDuration.Duration, curveAndDuration.Curve, done);
        }

        public static IEnumerator AnimateHeight(this RectTransform rectTransform, float height, float duration, AnimationCurve curve)
        {
            return rectTransform.AnimateHeight(height, duration, curve, null);
        }

        static IEnumerator AnimateHeight(this RectTransform rectTransform, float height, float duration, AnimationCurve curve, Action done)
        {
            return Tween(() =>
            {
                var start = rectTransform.rect.size.y;
                return t => rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.LerpUnclamped(start, height, t));
            }, duration, curve, done);
        }

        public static IEnumerator AnimateColor(this Image image, Color color, CurveAndDuration curveAndDuration, Action done = null)
        {
            return image.AnimateColor(color, curveAndDuration.Duration, curveAndDuration.Curve, done);
        }

        public static IEnumerator AnimateColor(this Image image, Color color, float duration, AnimationCurve curve = null)
        {
            return image.AnimateColor(color, duration, curve, null);
        }

        static IEnumerator AnimateColor(this Image image, Color color, float duration, AnimationCurve curve, Action done)
        {
            return Tween(() =>
            {
                var start = image.color;
                return t => image.color = Color.Lerp(start, color, t);
            }, duration, curve, done);
        }

        public static IEnumerator AnimateColor(this SpriteRenderer spriteRenderer, Color color, CurveAndDuration curveAndDuration, Action done = null)
        {
            return Tween(() =>
            {
                var start = spriteRenderer.color;
                return t => spriteRenderer.color = Color.Lerp(start, color, t);
            }, curveAndDuration.Duration, curveAndDuration.Curve, done);
        }

        /// <summary>
        /// Shows each frame for frameDuration seconds; the last frame stays.
        /// </summary>
        public static IEnumerator AnimateSprite(this Image image, Sprite[] frames, float frameDuration, Action done = null)
        {
            foreach (var frame in frames)
            {
                image.sprite = frame;
                yield return new WaitForSeconds(frameDuration);
            }
            if (done != null)
            {
                done();
            }
        }

        /// <summary>
        /// begin is called when the tween starts running: it reads the start value and returns
        /// the update for the eased time.
        /// </summary>
        static IEnumerator Tween(Func<Action<float>> begin, float duration, AnimationCurve curve, Action done)
        {
            var animation = Utils.AnimationCoroutine(begin(), duration, curve, done);
            while (animation.MoveNext())
            {
                yield return animation.Current;
            }
        }

        // Collections and random. Random picks use UnityEngine.Random, so they follow its seed.

        /// <summary>
        /// The source must not be empty.
        /// </summary>
        public static T RandomElement<T>(this IEnumerable<T> source)
        {
            var list = source as IList<T> ?? source.ToList();
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// A shuffled copy; the array itself is left as it is.
        /// </summary>
        public static T[] RandomizedArray<T>(this T[] array)
        {
            var copy = (T[])array.Clone();
            for (int i = copy.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                var swap = copy[i];
                copy[i] = copy[j];
                copy[j] = swap;
            }
            return copy;
        }

        public static T GetValueOrLast<T>(this T[] array, int index)
        {
            return index < array.Length ? array[index] : array[array.Length - 1];
        }

        public static T[] Appending<T>(this T[] array, params T[] items)
        {
            return array.Concat(items).ToArray();
        }

        /// <summary>
        /// A random point inside the rect, in the rect's own coordinates.
        /// </summary>
        public static Vector2 RandomVector(this Rect rect)
        {
            return new Vector2(UnityEngine.Random.Range(rect.xMin, rect.xMax), UnityEngine.Random.Range(rect.yMin, rect.yMax));
        }

        // Hierarchy

        /// <summary>
        /// The direct children, collected first, so the hierarchy may change while they are
        /// visited.
        /// </summary>
        public static IEnumerable<GameObject> GetChildren(this GameObject gameObject)
        {
            return gameObject.transform.GetChildren().Select(child => child.gameObject).ToArray();
        }

        public static IEnumerable<Transform> GetChildren(this Transform transform)
        {
            var children = new Transform[transform.childCount];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = transform.GetChild(i);
            }
            return children;
        }

        public static void DestroyChildren(this GameObject gameObject)
        {
            gameObject.transform.DestroyChildren();
        }

        public static void DestroyChildren(this Transform transform)
        {
            foreach (var child in transform.GetChildren())
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// The instance keeps the prefab's local position, rotation and scale under the parent.
        /// </summary>
        public static GameObject InstantiateAsChild(this GameObject prefab, GameObject parent)
        {
            return prefab.InstantiateAsChild(parent.transform);
        }

        public static GameObject InstantiateAsChild(this GameObject prefab, Transform parent)
        {
            return UnityEngine.Object.Instantiate(prefab, parent, false);
        }

        public static GameObject InstantiateSibling(this GameObject original)
        {
            return original.InstantiateAsChild(original.transform.parent);
        }

        /// <summary>
        /// Up to count children, each at least minDistance (local units) from the others. The
        /// children are tried in random order, so fewer may come back when they are too close.
        /// </summary>
        public static Transform[] RandomChildren(this GameObject parent, int count, float minDistance)
        {
            var chosen = new List<Transform>();
            foreach (var child in parent.transform.GetChildren().ToArray().RandomizedArray())
            {
                if (chosen.Count == count)
                {
                    break;
                }
                if (chosen.All(c => Vector3.Distance(c.localPosition, child.localPosition) >= minDistance))
                {
                    chosen.Add(child);
                }
            }
            return chosen.ToArray();
        }

        public static string GetUniqueIdentifier(this GameObject gameObject)
        {
            return gameObject.GetComponent<UniqueIdentifier>().Identifier;
        }

        public static void SetActive(this GameObject[] gameObjects, bool active)
        {
            foreach (var gameObject in gameObjects)
            {
                gameObject.SetActive(active);
            }
        }

        // Screen space. Without a camera argument the camera of the rect's canvas is used.

        public static Vector3 PositionAsScreenPoint(this RectTransform rectTransform)
        {
            var cam = CanvasCamera(rectTransform);
            return cam != null ? cam.WorldToScreenPoint(rectTransform.position) : rectTransform.position;
        }

        public static bool RectangleContainsScreenPoint(this RectTransform rectTransform, Vector2 screenPoint, Camera cam = null)
        {
            if (cam == null)
            {
                cam = CanvasCamera(rectTransform);
            }
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, screenPoint, cam);
        }

        /// <summary>
        /// The point on the rect's plane in its local space (inside the rect or not, as with
        /// RectTransformUtility), or null when the screen point's ray misses that plane.
        /// </summary>
        public static Vector2? ScreenPointToLocalPointInRectangle(this RectTransform rectTransform, Vector2 screenPoint, Camera cam = null)
        {
            if (cam == null)
            {
                cam = CanvasCamera(rectTransform);
            }
            Vector2 localPoint;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, cam, out localPoint))
            {
                return null;
            }
            return localPoint;
        }

        static Camera CanvasCamera(RectTransform rectTransform)
        {
            return rectTransform.GetComponentInParent<Canvas>().worldCamera;
        }

        // Strings and bytes

        public static bool IsEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// Equal when trimmed and ignoring case; two nulls are equal.
        /// </summary>
        public static bool RoughlyEquals(this string text, string other)
        {
            if (text == null || other == null)
            {
                return text == other;
            }
            return string.Equals(text.Trim(), other.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public static byte[] EncodeUTF8(this string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// AES in CBC mode with PKCS7 padding; a 32-byte key gives AES-256.
        /// </summary>
        public static byte[] Encrypt(this byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (var encryptor = aes.CreateEncryptor(key, iv))
                {
                    return encryptor.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        public static string EncodeBase64(this byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        // Particle arrays

        public static void Play(this RectTransformParticles[] particles)
        {
            foreach (var p in particles)
            {
                p.Play();
            }
        }

        public static void Stop(this RectTransformParticles[] particles)
        {
            foreach (var p in particles)
            {
                p.Stop();
            }
        }
    }
}
