// Stand-in for the engine's Camera (UnityEngine): nothing is drawn, but the perspective math is real (vertical field of
// view, the screen's aspect); `main` is the enabled camera tagged MainCamera; each frame every enabled camera "renders",
// which sends OnPostRender to the scripts on its object, as Render() does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int eventMask { get; set; } = -1;

		public Camera()
		{
			all.Add(this);
		}

		public static Camera main
		{
			get
			{
				foreach (Camera cam in all)
				{
					if (Engine.Live(cam) && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
				}
				return null;
			}
		}

		public void Render()
		{
			foreach (Component c in gameObject.components.ToArray())
			{
				if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled && Engine.Live(c))
				{
					Engine.Send(c, "OnPostRender", null);
				}
			}
		}

		private float HalfHeight(float depth)
		{
			return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * depth;
		}

		private static float Aspect { get { return Screen.width / (float)Screen.height; } }

		// x, y from 0 to 1 across the view; z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(v.z);
			if (h == 0f)
			{
				return new Vector3(0.5f, 0.5f, 0f);
			}
			return new Vector3(0.5f + v.x / (2f * h * Aspect), 0.5f + v.y / (2f * h), v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		// From the near plane through the screen point (pixels).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}
}
