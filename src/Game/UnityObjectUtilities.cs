namespace Game
{
	public static class UnityObjectUtilities
	{
		/// <summary>
		/// Null test that also sees an engine object destroyed behind an interface or generic
		/// reference as null, which a plain reference comparison would not.
		/// </summary>
		public static bool IsNotNullGeneric<T>(T value) where T : class
		{
			if (value == null)
			{
				return false;
			}
			UnityEngine.Object unityObject = value as UnityEngine.Object;
			if (!ReferenceEquals(unityObject, null))
			{
				return unityObject != null;
			}
			return true;
		}
	}
}
