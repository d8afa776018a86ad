// temporary: replaced by Camera.cs of the engine task (delete this file when merging).
// Stand-in for UnityEngine.Camera, only as far as the UI stand-ins need it to compile.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
    }
}
