// Stand-in for UnityEngine.Debug (Unity engine): log lines go to the host's output; drawing is a no-op.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Debug
    {
        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Engine.Print(Text(message));
        }

        /// <summary>
        /// The context argument is ignored here, as in the LogError overload, while Unity uses it
        /// to link the Console entry to that object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Engine.Print("warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Engine.ErrorCount++;
            Engine.Print("error: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            LogError(Describe(exception));
        }

        // "Type: message at Frame in File.cs:line N" (the first line of the stack trace, folders dropped).
        internal static string Describe(Exception e)
        {
            if (e == null)
            {
                return "Null";
            }
            string line = e.GetType().Name + ": " + e.Message;
            string trace = e.StackTrace;
            if (!string.IsNullOrEmpty(trace))
            {
                string first = trace.Split('\n')[0].Trim();
                int at = first.IndexOf(" in ", StringComparison.Ordinal);
                if (at >= 0)
                {
                    int slash = Math.Max(first.LastIndexOf('/'), first.LastIndexOf('\\'));
                    if (slash > at)
                    {
                        first = first.Substring(0, at + 4) + first.Substring(slash + 1);
                    }
                }
                line += " " + first;
            }
            return line;
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        /// <summary>
        /// This does nothing in the stub, while in Unity it pauses the Editor.
        /// </summary>
        public static void Break()
        {
        }
    }
}
