/*
 * Equates two float pairs when both items differ by no more than the tolerance. It is used to
 * compare timer pairs in assertions.
 */
using System;
using System.Collections.Generic;

namespace Tests.AI
{
	/// <summary>
	/// Compares pairs of floats within a tolerance.
	/// </summary>
	public class FloatPairComparer : IEqualityComparer<(float, float)>
	{
		private readonly float m_tolerance;

		public FloatPairComparer(float tolerance)
		{
			m_tolerance = tolerance;
		}

		public bool Equals((float, float) a, (float, float) b)
		{
			return Math.Abs(a.Item1 - b.Item1) <= m_tolerance && Math.Abs(a.Item2 - b.Item2) <= m_tolerance;
		}

		/// <summary>
		/// A constant hash keeps pairs that compare equal from landing in different buckets.
		/// </summary>
		public int GetHashCode((float, float) value)
		{
			return 0;
		}
	}
}
