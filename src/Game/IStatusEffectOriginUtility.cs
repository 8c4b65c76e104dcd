namespace Game
{
	public static class IStatusEffectOriginUtility
	{
		/// <summary>
		/// Walks from the origin through each GetOrigin link and returns the first origin that is
		/// a T, or that hands one out through IHasStatusEffectOrigin. Returns null for a null
		/// origin or when the chain ends, or loops back on itself, without one.
		/// </summary>
		public static T GetOriginOfType<T>(this IStatusEffectOrigin origin) where T : class
		{
			IStatusEffectOrigin current = origin;
			while (current != null)
			{
				T result = current as T;
				if (result != null)
				{
					return result;
				}

				IHasStatusEffectOrigin<T> holder = current as IHasStatusEffectOrigin<T>;
				if (holder != null)
				{
					result = holder.GetOriginOfType();
					if (result != null)
					{
						return result;
					}
				}

				IStatusEffectOrigin next = current.GetOrigin();
				if (next == current || next == origin)
				{
					return null;
				}
				current = next;
			}
			return null;
		}

		public static bool HasOriginOfType<T>(this IStatusEffectOrigin origin) where T : class
		{
			return origin.GetOriginOfType<T>() != null;
		}

		/// <summary>
		/// Two origins share an origin when their chains lead back to the same root: an effect
		/// applied by an ability's attack has the same origin as the ability, and as any other
		/// effect that attack applied.
		/// </summary>
		public static bool HasSameOrigin(this IStatusEffectOrigin origin, IStatusEffectOrigin other)
		{
			if (origin == null || other == null)
			{
				return false;
			}
			return GetRootOrigin(origin) == GetRootOrigin(other);
		}

		private static IStatusEffectOrigin GetRootOrigin(IStatusEffectOrigin origin)
		{
			IStatusEffectOrigin current = origin;
			IStatusEffectOrigin next = current.GetOrigin();
			while (next != null && next != current && next != origin)
			{
				current = next;
				next = current.GetOrigin();
			}
			return current;
		}
	}
}
