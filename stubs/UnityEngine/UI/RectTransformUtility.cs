// Stand-in for the Unity engine (no renderer, physics, sound or scene files): RectTransformUtility, the geometry
// between screen points and a RectTransform's plane. Without a camera the screen is the world (an overlay canvas).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null)
                return cam.ScreenPointToRay(screenPos);
            Vector3 p = screenPos;
            p.z -= 100f;
            return new Ray(p, Vector3.forward);
        }

        /// <summary>The point on the rectangle's plane under the screen point; false if the ray runs along the plane.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f)
                return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            if (distance < 0f)
                return false;
            worldPoint = ray.GetPoint(distance);
            return true;
        }
    }
}
