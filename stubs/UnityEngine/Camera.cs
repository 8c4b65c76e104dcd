// Stand-in for the engine's UnityEngine.Camera: nothing is rendered; it projects points with a plain perspective
// camera looking down its forward axis, or an orthographic one when orthographic is set, over the whole screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		public bool orthographic { get; set; }

		/// <summary>
		/// Half the height of the view in world units, for an orthographic camera.
		/// </summary>
		public float orthographicSize { get; set; } = 5f;

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		private float FocalLength
		{
			get { return pixelHeight * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (orthographic)
			{
				float pixelsPerUnit = pixelHeight * 0.5f / orthographicSize;
				return new Vector3(pixelWidth * 0.5f + local.x * pixelsPerUnit, pixelHeight * 0.5f + local.y * pixelsPerUnit, local.z);
			}
			float depth = local.z == 0f ? 1e-5f : local.z;
			return new Vector3(pixelWidth * 0.5f + local.x * FocalLength / depth, pixelHeight * 0.5f + local.y * FocalLength / depth, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			if (orthographic)
			{
				float unitsPerPixel = orthographicSize / (pixelHeight * 0.5f);
				var view = new Vector3((position.x - pixelWidth * 0.5f) * unitsPerPixel, (position.y - pixelHeight * 0.5f) * unitsPerPixel, position.z);
				return transform.position + transform.rotation * view;
			}
			var local = new Vector3((position.x - pixelWidth * 0.5f) * position.z / FocalLength, (position.y - pixelHeight * 0.5f) * position.z / FocalLength, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
