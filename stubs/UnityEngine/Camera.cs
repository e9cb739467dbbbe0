// Stand-in for Unity: Camera, the perspective or orthographic projection between the world, the viewport and the screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        /// <summary>The part of the screen the camera draws to, in viewport units (0..1).</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged "MainCamera" on an active object, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in allCameras)
                {
                    if (camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>The enabled cameras on active objects.</summary>
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (Camera camera in (Camera[])FindObjectsOfType(typeof(Camera)))
                {
                    if (camera.enabled)
                    {
                        cameras.Add(camera);
                    }
                }
                return cameras.ToArray();
            }
        }

        /// <summary>rect in screen pixels.</summary>
        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        /// <summary>Width over height of the camera's part of the screen.</summary>
        public float aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // Into the camera's frame: x right, y up, z forward (the depth).
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            return new Vector3(0.5f + local.x / (2f * half.x), 0.5f + local.y / (2f * half.y), local.z);
        }

        /// <summary>The world point at that viewport position; z is the depth in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        /// <summary>Screen pixels, and the depth in front of the camera as z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        /// <summary>The world point under that pixel; z is the depth in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        /// <summary>The ray from the near clip plane through that viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        /// <summary>
        /// OnPostRender to the started, enabled scripts on each enabled camera's object, the cameras in
        /// depth order, as each camera finishes drawing the frame.
        /// </summary>
        internal static void SendPostRender()
        {
            foreach (Camera camera in allCameras.OrderBy(c => c.depth))
            {
                foreach (MonoBehaviour b in camera.GetComponents<MonoBehaviour>())
                {
                    if (b.m_Started && b.isActiveAndEnabled)
                    {
                        Messages.Send(b, "OnPostRender");
                    }
                }
            }
        }

        // Half the width and height of the view at that depth.
        private Vector2 HalfExtents(float depth)
        {
            float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            return new Vector2(halfHeight * aspect, halfHeight);
        }
    }
}
