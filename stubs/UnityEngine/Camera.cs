// Stand-in for the Unity engine's Camera (UnityEngine): clip planes, projection matrix (set, or made from
// a 60 degree field of view or the orthographic size), viewport rect, target texture, WorldToScreenPoint,
// and a "render" each frame that draws nothing but sends OnPreCull / OnPostRender to the camera's
// object, as the engine does.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float FieldOfView = 60f;
		Matrix4x4? customProjection;

		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", else the first enabled one.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var cam in FindObjectsOfType<Camera>())
				{
					if (!cam.enabled) continue;
					if (cam.CompareTag("MainCamera")) return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		int pixelWidth { get { return Mathf.RoundToInt(rect.width * (targetTexture != null ? targetTexture.width : Screen.width)); } }
		int pixelHeight { get { return Mathf.RoundToInt(rect.height * (targetTexture != null ? targetTexture.height : Screen.height)); } }
		float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		/// <summary>The matrix set last, else one made from the clip planes and field of view (or size).</summary>
		public Matrix4x4 projectionMatrix
		{
			get { return customProjection ?? DefaultProjection(); }
			set { customProjection = value; }
		}

		Matrix4x4 DefaultProjection()
		{
			float n = nearClipPlane, f = farClipPlane;
			var m = new Matrix4x4();
			if (orthographic)
			{
				m[0, 0] = 1f / (orthographicSize * aspect);
				m[1, 1] = 1f / orthographicSize;
				m[2, 2] = -2f / (f - n);
				m[2, 3] = -(f + n) / (f - n);
			}
			else
			{
				float cot = 1f / (float)System.Math.Tan(FieldOfView * Mathf.Deg2Rad / 2f);
				m[0, 0] = cot / aspect;
				m[1, 1] = cot;
				m[2, 2] = -(f + n) / (f - n);
				m[2, 3] = -2f * f * n / (f - n);
				m[3, 2] = -1f;
				m[3, 3] = 0f;
			}
			return m;
		}

		/// <summary>Screen pixels (origin bottom left); z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			// View space looks down -z.
			float vx = local.x, vy = local.y, vz = -local.z;
			var p = projectionMatrix;
			float cx = p[0, 0] * vx + p[0, 1] * vy + p[0, 2] * vz + p[0, 3];
			float cy = p[1, 0] * vx + p[1, 1] * vy + p[1, 2] * vz + p[1, 3];
			float cw = p[3, 0] * vx + p[3, 1] * vy + p[3, 2] * vz + p[3, 3];
			if (cw == 0f) cw = 1e-6f;
			float sx = (cx / cw + 1f) / 2f * pixelWidth + rect.x * Screen.width;
			float sy = (cy / cw + 1f) / 2f * pixelHeight + rect.y * Screen.height;
			return new Vector3(sx, sy, local.z);
		}

		// An enabled camera renders once per frame, after the scripts' updates: the object's scripts get
		// OnPreCull, then OnPostRender.
		void LateUpdate()
		{
			gameObject.SendMessage("OnPreCull", null, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("OnPostRender", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
