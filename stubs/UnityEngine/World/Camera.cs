// Stand-in for the Unity engine, not Unity's code: Camera as a pinhole camera over the Screen (perspective only).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        private float TanHalfFov
        {
            get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); }
        }

        private float Aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // pos in pixels, (0,0) bottom left; the ray starts at the camera.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (pos.x / Screen.width * 2f - 1f) * TanHalfFov * Aspect;
            float y = (pos.y / Screen.height * 2f - 1f) * TanHalfFov;
            Transform t = transform;
            return new Ray(t.position, (t.forward + t.right * x + t.up * y).normalized);
        }

        // (0,0) bottom left to (1,1) top right; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 v = position - t.position;
            float z = Vector3.Dot(v, t.forward);
            float x = Vector3.Dot(v, t.right) / (z * TanHalfFov * Aspect);
            float y = Vector3.Dot(v, t.up) / (z * TanHalfFov);
            return new Vector3(0.5f + 0.5f * x, 0.5f + 0.5f * y, z);
        }

        // In pixels, (0,0) bottom left; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
