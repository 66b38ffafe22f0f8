// Stand-in for UnityEngine.Camera: an orthographic camera looking along its forward (+z) axis on a 1920x1080 screen.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active scene object.</summary>
        public static Camera main => GameObject.SceneObjects
            .Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Always an orthographic projection here; Unity's Camera, perspective by default, maps
        /// through its frustum unless set orthographic.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            var t = transform;
            return t.position + t.right * ((position.x - Screen.width / 2f) * unit)
                + t.up * ((position.y - Screen.height / 2f) * unit) + t.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            var t = transform;
            var d = position - t.position;
            return new Vector3(Dot(d, t.right) / unit + Screen.width / 2f, Dot(d, t.up) / unit + Screen.height / 2f, Dot(d, t.forward));
        }

        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), transform.forward);

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }
}
