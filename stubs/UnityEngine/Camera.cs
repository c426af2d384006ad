// Stand-in for UnityEngine.Camera (engine not available here): a top-down orthographic camera looking down -y over XZ.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public bool isOrthoGraphic = true;
		public RenderTexture targetTexture;
		public int renderCount;

		public static Camera main
		{
			get
			{
				foreach (Camera c in EngineHost.cameras)
					if (!c.destroyed && c.enabledField && c.go.activeInHierarchy && c.go.tag == "MainCamera") return c;
				return null;
			}
		}

		public void Render() { renderCount++; }

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		/// <summary>
		/// Rotation, fieldOfView and isOrthoGraphic are ignored here: screen x,y map straight to
		/// world x,z and p.z to depth below the camera, whereas Unity applies the camera's full
		/// projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = UnitsPerPixel;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y - p.z, c.z + (p.y - Screen.height / 2f) * k);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = UnitsPerPixel;
			return new Vector3(Screen.width / 2f + (p.x - c.x) / k, Screen.height / 2f + (p.z - c.z) / k, c.y - p.y);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0f, -1f, 0f)); }
	}
}
