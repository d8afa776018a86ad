// Stand-in for UnityEngine.Camera. Nothing is rendered; the camera is a real pinhole (or
// orthographic) projection from its transform onto its viewport rectangle of the screen
// (Screen.width x Screen.height), so screen, viewport and world points convert as in the engine.
// Picking: with no renderer, the object under the pointer is the one the device's last input line
// named (StandIn.Pointer.Target). A ray for the current pointer position is therefore aimed at
// that object's collider, so a geometric Physics.Raycast hits it unless something nearer is in
// the way.
using StandIn;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.ActiveSceneObjects())
                {
                    if (go.tag != "MainCamera") continue;
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled) return c;
                }
                return null;
            }
        }

        Rect PixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        // Half the width and height of the view at distance z in front of the camera.
        Vector2 HalfExtents(float z)
        {
            Rect pr = PixelRect;
            float aspect = pr.height > 0 ? pr.width / pr.height : 1f;
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = PixelRect;
            return new Vector3(pr.width != 0 ? (position.x - pr.x) / pr.width : 0, pr.height != 0 ? (position.y - pr.y) / pr.height : 0, position.z);
        }

        Vector3 ViewportToScreenPoint(Vector3 v)
        {
            Rect pr = PixelRect;
            return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z);
        }

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            Vector2 half = HalfExtents(v.z);
            var local = new Vector3((v.x * 2 - 1) * half.x, (v.y * 2 - 1) * half.y, v.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>The result's z is the point's distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            Vector2 half = HalfExtents(Mathf.Abs(z) < 1e-6f ? 1e-6f : z);
            return ViewportToScreenPoint(new Vector3((local.x / half.x + 1) * 0.5f, (local.y / half.y + 1) * 0.5f, z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (position == Input.mousePosition && PointerTarget(out Vector3 centre)) return RayTowards(centre);
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }

        // The centre of the first enabled collider on the pointer's target or its children.
        static bool PointerTarget(out Vector3 centre)
        {
            centre = Vector3.zero;
            GameObject target = Pointer.Target;
            if (target == null || !target.activeInHierarchy) return false;
            foreach (Collider c in target.GetComponentsInChildren<Collider>())
                if (c.enabled)
                {
                    centre = c.bounds.center;
                    return true;
                }
            return false;
        }

        Ray RayTowards(Vector3 point)
        {
            Vector3 eye = transform.position, forward = transform.forward;
            if (orthographic)
                return new Ray(point - forward * (Vector3.Dot(point - eye, forward) - nearClipPlane), forward);
            Vector3 dir = (point - eye).normalized;
            float along = Vector3.Dot(dir, forward);
            return new Ray(along > 1e-6f ? eye + dir * (nearClipPlane / along) : eye, dir);
        }
    }
}
