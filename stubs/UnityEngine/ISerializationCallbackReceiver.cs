// Stand-in for the engine's UnityEngine.ISerializationCallbackReceiver: the hooks around a serialization pass; no pass runs here.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}
}
