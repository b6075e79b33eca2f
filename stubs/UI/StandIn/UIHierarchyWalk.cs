// Stand-in helper for the UI stand-ins: live active objects in depth-first hierarchy order (scene order of the engine).
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class UIHierarchyWalk
    {
        // Every active object of the loaded scenes, roots in Engine.LiveRoots() order, parents before children.
        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> result = new List<GameObject>();
            Stack<Transform> pending = new Stack<Transform>();
            foreach (GameObject root in Engine.LiveRoots())
            {
                if (root == null)
                {
                    continue;
                }
                pending.Push(root.transform);
                while (pending.Count > 0)
                {
                    Transform t = pending.Pop();
                    if (t == null || !t.gameObject.activeSelf)
                    {
                        continue;
                    }
                    result.Add(t.gameObject);
                    for (int i = t.childCount - 1; i >= 0; i--)
                    {
                        pending.Push(t.GetChild(i));
                    }
                }
            }
            return result;
        }
    }
}
