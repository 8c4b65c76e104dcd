// Stand-in for the engine's UnityEngine.SceneManagement.Scene and SceneManager: one scene, always loaded.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }

		public bool IsValid()
		{
			return name != null;
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { name = "Main" };
		}
	}
}
