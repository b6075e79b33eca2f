// Stand-in for Unity's input module driving the event system (Unity UI): the host's pointer presses, moves and releases.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class Pointer
    {
        private const float DoubleClickTime = 0.3f;

        private sealed class PointerState
        {
            public PointerEventData data;
            public bool pressed;
        }

        private static readonly Dictionary<int, PointerState> s_Pointers = new Dictionary<int, PointerState>();

        // Press at a screen point: pointer down up the hierarchy from the hit, the press and drag
        // handlers are remembered, the drag handler gets initializePotentialDrag.
        public static void Down(Vector2 pos, int pointerId = 0)
        {
            PointerState state = GetState(pointerId);
            if (state.pressed)
            {
                Up(state.data.position, pointerId);
            }
            PointerEventData data = state.data;
            data.Reset();
            data.delta = Vector2.zero;
            data.position = pos;
            RaycastResult hit = Cast(pos);
            GameObject over = hit.gameObject;

            // Unity's input module also deselects the selected object when a press lands on
            // something else. This stub does no selection handling at all.
            data.eligibleForClick = true;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = pos;
            HandleEnterExit(data, over);

            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            }
            // Unity's input module stamps presses with Time.unscaledTime, not
            // realtimeSinceStartup, for the double-click test.
            float now = Time.realtimeSinceStartup;
            if (pressed != null && pressed == data.lastPress && now - data.clickTime < DoubleClickTime)
            {
                data.clickCount++;
            }
            else
            {
                data.clickCount = 1;
            }
            data.clickTime = now;
            data.pointerPress = pressed;

            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            }
            state.pressed = true;
        }

        // Move to a screen point: while pressed, a move past the drag threshold begins the drag;
        // once dragging, the drag handler gets drag (and a different press handler gets its
        // pointer up and loses the click).
        public static void Move(Vector2 pos, int pointerId = 0)
        {
            PointerState state = GetState(pointerId);
            PointerEventData data = state.data;
            data.Reset();
            data.delta = pos - data.position;
            data.position = pos;
            RaycastResult hit = Cast(pos);
            HandleEnterExit(data, hit.gameObject);
            if (!state.pressed || !data.IsPointerMoving() || data.pointerDrag == null)
            {
                return;
            }
            if (!data.dragging && ShouldStartDrag(data))
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
        }

        // Release at a screen point: pointer up to the press handler, click when the click
        // handler under the pointer is the press handler, else drop on the hit; end drag.
        public static void Up(Vector2 pos, int pointerId = 0)
        {
            PointerState state = GetState(pointerId);
            PointerEventData data = state.data;
            data.Reset();
            data.delta = pos - data.position;
            data.position = pos;
            RaycastResult hit = Cast(pos);
            if (!state.pressed)
            {
                return;
            }
            state.pressed = false;
            GameObject over = hit.gameObject;

            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerPress == clickHandler && data.eligibleForClick)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            else if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;
            if (pointerId >= 0)
            {
                // A lifted touch leaves everything it was over.
                HandleEnterExit(data, null);
            }
        }

        internal static void ResetStandIn()
        {
            s_Pointers.Clear();
            EventSystem.ResetStandIn();
            Screen.ResetStandIn();
        }

        private static PointerState GetState(int pointerId)
        {
            PointerState state;
            if (!s_Pointers.TryGetValue(pointerId, out state))
            {
                state = new PointerState();
                state.data = new PointerEventData(EventSystem.current);
                state.data.pointerId = pointerId;
                s_Pointers.Add(pointerId, state);
            }
            return state;
        }

        private static bool ShouldStartDrag(PointerEventData data)
        {
            if (!data.useDragThreshold)
            {
                return true;
            }
            float threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10f;
            return (data.pressPosition - data.position).sqrMagnitude >= threshold * threshold;
        }

        /// <summary>
        /// Unity gathers hits through the event system's raycaster components and sorts them. Here
        /// every active object is walked directly, so no GraphicRaycaster or PhysicsRaycaster
        /// component is needed.
        /// </summary>
        private static RaycastResult Cast(Vector2 pos)
        {
            List<GameObject> objects = UIHierarchyWalk.ActiveObjects();
            RaycastResult result = new RaycastResult();

            Graphic best = null;
            foreach (GameObject go in objects)
            {
                foreach (Graphic graphic in go.GetComponents<Graphic>())
                {
                    if (!graphic.isActiveAndEnabled || !graphic.raycastTarget)
                    {
                        continue;
                    }
                    Canvas canvas = graphic.canvas;
                    RectTransform rect = graphic.rectTransform;
                    if (canvas == null || rect == null)
                    {
                        continue;
                    }
                    Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                    if (!RectTransformUtility.RectangleContainsScreenPoint(rect, pos, cam) || !graphic.Raycast(pos, cam))
                    {
                        continue;
                    }
                    // Canvases all sort alike, so the last hit in hierarchy order is the one drawn on top.
                    best = graphic;
                }
            }
            if (best != null)
            {
                result.gameObject = best.gameObject;
                return result;
            }

            // Unity merges collider hits with UI hits in one sorted list. Here colliders are tried
            // only when no Graphic was hit, and always through Camera.main.
            Camera main = Camera.main;
            if (main == null)
            {
                return result;
            }
            Ray ray = main.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f));
            float nearest = float.PositiveInfinity;
            foreach (GameObject go in objects)
            {
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    RaycastHit hit;
                    if (collider.enabled && collider.Raycast(ray, out hit, float.PositiveInfinity) && hit.distance < nearest)
                    {
                        nearest = hit.distance;
                        result.gameObject = go;
                    }
                }
            }
            return result;
        }

        // Pointer enter / exit: objects left get exit up to the common parent, objects entered
        // get enter from the new object up to it.
        private static void HandleEnterExit(PointerEventData data, GameObject newEnter)
        {
            if (newEnter == null || data.pointerEnter == null)
            {
                foreach (GameObject hovered in data.hovered.ToArray())
                {
                    ExecuteEvents.Execute(hovered, data, ExecuteEvents.pointerExitHandler);
                }
                data.hovered.Clear();
                if (newEnter == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == newEnter)
            {
                return;
            }
            GameObject common = CommonRoot(data.pointerEnter, newEnter);
            if (data.pointerEnter != null)
            {
                for (Transform t = data.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (common != null && t.gameObject == common)
                    {
                        break;
                    }
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = newEnter;
            for (Transform t = newEnter.transform; t != null; t = t.parent)
            {
                if (common != null && t.gameObject == common)
                {
                    break;
                }
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }

        private static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (Transform ta = a.transform; ta != null; ta = ta.parent)
            {
                for (Transform tb = b.transform; tb != null; tb = tb.parent)
                {
                    if (ta == tb)
                    {
                        return ta.gameObject;
                    }
                }
            }
            return null;
        }
    }
}
