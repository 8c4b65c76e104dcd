// Stand-in for the engine's UnityEngine.AsyncOperation and ResourceRequest: a background load, done once its asset is set.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; protected set; }

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		private Object m_asset;

		public Object asset
		{
			get { return m_asset; }
			set
			{
				m_asset = value;
				isDone = true;
			}
		}
	}
}
