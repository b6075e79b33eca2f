/*
 * Starts a scene and then replays typed commands as pointer input, stepping the engine one frame
 * around each press, move and release. Start resets the engine, seeds UnityEngine.Random,
 * registers every scene builder, hooks each minigame's finish and close events to print lines, and
 * loads the scene. Each line is split into words and dispatched to tap, drag, hold, show, wait or
 * quit. Targets are either "x,y" pixels or object names, which are found through Engine.LiveRoots
 * and projected through Camera.main. A name that is not found, or a point off the screen, raises
 * ArgumentException, which is printed while the session continues.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Elnetec.Example
{
    /// <summary>
    /// Runs the frame loop and turns typed commands into the pointer input a player gives.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Each input step lasts one frame at 60 frames per second.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>
        /// This is the largest move per frame during a drag: a 100-pixel segment becomes ceil(100 /
        /// 15) = 7 moves.
        /// </summary>
        const float DragStep = 15f;

        public static void Start(string scene, int seed)
        {
            Engine.Reset();
            // Seeding before the load means the scene's own random draws start from this seed.
            UnityEngine.Random.InitState(seed);
            foreach (var pair in Scenes.Builders)
            {
                Engine.RegisterScene(pair.Key, pair.Value);
            }
            // The handler is subscribed before LoadScene so that it sees the scene that LoadScene
            // is about to load.
            SceneManager.sceneLoaded += ReportMinigames;
            SceneManager.LoadScene(scene);
            // One frame runs right after the load, before any command is played.
            Engine.Step(FrameTime);
        }

        static void ReportMinigames(Scene scene, LoadSceneMode mode)
        {
            foreach (var root in scene.GetRootGameObjects())
            {
                // Passing true also hooks minigames that sit under inactive objects.
                foreach (var minigame in root.GetComponentsInChildren<Minigame>(true))
                {
                    minigame.OnFinished += success => Engine.Print("finished success=" + success);
                    minigame.OnCloseButtonPressed += success => Engine.Print("closed success=" + success);
                }
            }
        }

        /// <summary>Plays one command; false once the input asks to quit.</summary>
        public static bool Execute(string line)
        {
            // A null separator splits on whitespace, and RemoveEmptyEntries drops runs of spaces,
            // so "tap   A" gives two words.
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped, and returning true keeps the
            // input loop reading.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            try
            {
                return Execute(words, line);
            }
            catch (ArgumentException e)
            {
                // A typed name that is not on screen is the player's slip, not the game's.
                Engine.Print(e.Message);
                return true;
            }
        }

        static bool Execute(string[] words, string line)
        {
            // Each case also checks the word count, so "tap 1,2 3" falls through to default and
            // prints as unknown. Only "quit" ignores extra words.
            switch (words[0])
            {
                // The press and the release land in separate frames.
                case "tap" when words.Length == 2:
                    var point = ScreenPoint(words[1]);
                    Pointer.Down(point);
                    Engine.Step(FrameTime);
                    Pointer.Up(point);
                    Engine.Step(FrameTime);
                    return true;
                case "drag" when words.Length >= 3:
                    // ToArray resolves every point before the pointer goes down, so a bad name
                    // throws before any input is given.
                    Drag(words.Skip(1).Select(ScreenPoint).ToArray());
                    return true;
                case "hold" when words.Length == 3:
                    var held = ScreenPoint(words[1]);
                    Pointer.Down(held);
                    Engine.Run(float.Parse(words[2], CultureInfo.InvariantCulture));
                    Pointer.Up(held);
                    Engine.Step(FrameTime);
                    return true;
                case "show" when words.Length == 2:
                    Show(words[1]);
                    return true;
                case "wait" when words.Length == 2:
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return true;
                case "quit":
                    return false;
                default:
                    Engine.Print("unknown command: " + line);
                    return true;
            }
        }

        /// <summary>
        /// The pointer goes down at the first point and walks straight through each later point in
        /// turn.
        /// </summary>
        static void Drag(Vector2[] points)
        {
            var position = points[0];
            Pointer.Down(position);
            Engine.Step(FrameTime);
            foreach (var target in points.Skip(1))
            {
                // For example, a segment from (0,0) to (30,40) is 50 pixels long, which gives
                // ceil(50 / 15) = 4 moves of 12.5 pixels each. A zero-length segment still gets
                // one move because of the Max.
                var steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(position, target) / DragStep));
                // Lerp runs from the fixed segment start. At i == steps, t is 1, so position ends
                // exactly on the target.
                var start = position;
                for (var i = 1; i <= steps; i++)
                {
                    position = Vector2.Lerp(start, target, (float)i / steps);
                    Pointer.Move(position);
                    Engine.Step(FrameTime);
                }
            }
            Pointer.Up(position);
            Engine.Step(FrameTime);
        }

        /// <summary>One line of what the screen shows of an object, active or not: its screen point, text and sprite.</summary>
        static void Show(string token)
        {
            // Unlike ScreenPoint, this lookup also accepts inactive objects, and it applies no
            // screen-bounds check.
            var found = Find(token, true);
            if (found == null)
            {
                throw new ArgumentException("no object named " + token);
            }
            var point = Camera.main.WorldToScreenPoint(found.transform.position);
            // The "0.#" format keeps at most one decimal, so 512.0 prints as 512 and 300.46 prints
            // as 300.5.
            var line = FormattableString.Invariant($"{token}: active={found.activeInHierarchy} at {point.x:0.#},{point.y:0.#}");
            var text = found.GetComponent<Text>();
            if (text != null)
            {
                line += " text=\"" + text.text + "\"";
            }
            var image = found.GetComponent<Image>();
            var renderer = found.GetComponent<SpriteRenderer>();
            // When an object has both components, the Image sprite takes precedence over the
            // SpriteRenderer one.
            var sprite = image != null ? image.sprite : renderer != null ? renderer.sprite : null;
            if (sprite != null)
            {
                line += " sprite=" + sprite.name;
            }
            Engine.Print(line);
        }

        /// <summary>"x,y" in screen pixels, or an object's name ("name#n" for the n-th of that name); only on the screen.</summary>
        public static Vector2 ScreenPoint(string token)
        {
            var parts = token.Split(',');
            Vector2 point;
            // Both halves must parse as numbers, otherwise the whole token is treated as a name,
            // so "10,abc" is looked up as an object named "10,abc".
            if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
            {
                point = new Vector2(x, y);
            }
            else
            {
                var found = Find(token);
                if (found == null)
                {
                    throw new ArgumentException("no active object named " + token);
                }
                // WorldToScreenPoint returns a Vector3, and its depth is dropped when it is stored
                // in the Vector2.
                point = Camera.main.WorldToScreenPoint(found.transform.position);
            }
            // The bounds are inclusive, so x == Screen.width still passes.
            if (point.x < 0 || point.x > Screen.width || point.y < 0 || point.y > Screen.height)
            {
                throw new ArgumentException("off screen: " + token);
            }
            return point;
        }

        /// <summary>The object of that name ("name#n" for the n-th), among the active ones unless inactive ones count too.</summary>
        public static GameObject Find(string token, bool inactive = false)
        {
            var name = token;
            var index = 1;
            var hash = token.LastIndexOf('#');
            // Because hash must be greater than 0, a token that starts with # stays a plain name.
            // "Slice#3" gives name "Slice" and index 3. If the suffix fails to parse, TryParse
            // leaves index at 0.
            if (hash > 0 && int.TryParse(token.Substring(hash + 1), out index))
            {
                name = token.Substring(0, hash);
            }
            // Skip(index - 1) skips nothing when index is 0 or less, so "Slice#0" returns the
            // first match. The n-th match is counted in root order, then in
            // GetComponentsInChildren order within each root.
            return All().Where(o => o.name == name && (inactive || o.activeInHierarchy)).Skip(index - 1).FirstOrDefault();
        }

        static IEnumerable<GameObject> All()
        {
            foreach (var root in Engine.LiveRoots())
            {
                // Passing true includes inactive objects, and the list includes each root's own
                // Transform.
                foreach (var t in root.GetComponentsInChildren<Transform>(true))
                {
                    yield return t.gameObject;
                }
            }
        }
    }
}
