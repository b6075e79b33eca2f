// Stand-in for UnityEngine.RectTransformUtility (Unity engine): screen points to and from a RectTransform's plane.
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        private RectTransformUtility()
        {
        }

        // Without a camera (overlay canvas) the ray starts in front of the screen and looks along +z.
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null)
            {
                return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            }
            return new Ray(new Vector3(screenPos.x, screenPos.y, Camera.RayStartZ), new Vector3(0f, 0f, 1f));
        }

        // Where the screen point's ray meets the rect's plane (local z = 0), in world space.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 start = rect.InverseTransformPoint(ray.origin);
            Vector3 ahead = rect.InverseTransformPoint(ray.origin + ray.direction);
            float step = ahead.z - start.z;
            if (Mathf.Abs(step) < 1e-6f)
            {
                return false;
            }
            float distance = -start.z / step;
            if (distance < 0f)
            {
                return false;
            }
            worldPoint = ray.origin + ray.direction * distance;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(worldPoint);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }
    }
}
