/*
 * Checks the Onyx utility helpers against fixed examples. It covers how a Color32 packs into a
 * uint in each texture byte order and unpacks again, and approximate color equality including
 * alpha. It also covers reversed comparers, copying of enum-keyed dictionaries, and skipping a
 * whole JSON value with a reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class OnyxUtilityTests
	{
		/// <summary>
		/// Each channel has a distinct byte, so any wrong byte order shows up in the packed value.
		/// </summary>
		private static readonly Color32 s_color = new Color32(0x11, 0x22, 0x33, 0x44);

		[Fact]
		public void ColorsPackAndUnpackInEachFormat()
		{
			// RGBA32 places r in the lowest byte and a in the highest. ARGB32 puts a lowest and b
			// highest. BGRA32 puts b lowest and a highest.
			Assert.Equal(0x44332211u, ColorUtilities.ToHex(s_color, TextureFormat.RGBA32));
			Assert.Equal(0x33221144u, ColorUtilities.ToHex(s_color, TextureFormat.ARGB32));
			Assert.Equal(0x44112233u, ColorUtilities.ToHex(s_color, TextureFormat.BGRA32));
			// The 24-bit form drops alpha, leaving the top byte zero.
			Assert.Equal(0x00112233u, ColorUtilities.ToHexBGR24(s_color));
			foreach (TextureFormat format in new[] { TextureFormat.RGBA32, TextureFormat.ARGB32, TextureFormat.BGRA32 })
			{
				// Unpacking with the same format must restore every channel, including alpha.
				Color32 back = ColorUtilities.FromHex(ColorUtilities.ToHex(s_color, format), format);
				Assert.Equal((s_color.r, s_color.g, s_color.b, s_color.a), (back.r, back.g, back.b, back.a));
			}
		}

		[Fact]
		public void ApproximatelyComparesAlphaToo()
		{
			var a = new Color(0.1f, 0.2f, 0.3f, 0f);
			var b = new Color(0.1f, 0.2f, 0.3f, 1f);
			var c = new Color(0.1f, 0.2f, 0.3f, 0.001f);
			// An alpha difference of 1 is not approximate, while a difference of 0.001 is.
			Assert.False(ColorUtilities.Approximately(a, b));
			Assert.True(ColorUtilities.Approximately(a, c));
		}

		[Fact]
		public void ReverseComparersReverseEvenAtMinValue()
		{
			var values = new List<int> { 1, 3, 2 };
			values.Sort(ComparisonUtility.ReverseComparison<int>((x, y) => x.CompareTo(y)));
			Assert.Equal(new[] { 3, 2, 1 }, values);
			values.Sort(Comparer<int>.Default.ReverseComparer());
			Assert.Equal(new[] { 3, 2, 1 }, values);
			// Negating int.MinValue overflows back to int.MinValue, so a reverse made by plain
			// negation would stay negative. The test requires a positive result.
			Comparison<int> extreme = (x, y) => x < y ? int.MinValue : x > y ? 1 : 0;
			Assert.True(extreme.ReverseComparison()(1, 2) > 0);
		}

		private class Cloneable : ICloneable
		{
			public object Clone() { return new Cloneable(); }
		}

		private enum Key { A, B }

		[Fact]
		public void EnumKeyedDictionariesCopy()
		{
			Dictionary<Key, Cloneable> source = DictionaryHelper.CreateWithEnumKey<Key, Cloneable>();
			source[Key.A] = new Cloneable();
			var deep = new Dictionary<Key, Cloneable>();
			source.DeepCopyTo(deep);
			Assert.NotSame(source[Key.A], deep[Key.A]);
			var shallow = new Dictionary<Key, Cloneable>();
			source.CopyTo(shallow);
			Assert.Same(source[Key.A], shallow[Key.A]);
			// Copying into a dictionary that already holds key A throws ArgumentException, the
			// same way Dictionary.Add does.
			Assert.Throws<ArgumentException>(() => source.CopyTo(shallow));
			// The hash of an enum key is expected to equal its underlying value, and B is 1.
			Assert.Equal(1, new EnumEqualityComparer<Key>().GetHashCode(Key.B));
		}

		[Fact]
		public void DiscardNextBlockSkipsToTheNextProperty()
		{
			var reader = new JsonTextReader(new StringReader("{\"a\":[1,{\"b\":2}],\"c\":3}"));
			// The first Read gives StartObject and the second gives the property name "a".
			reader.Read();
			reader.Read();
			Assert.Equal("a", reader.Value);
			// The skip must consume the whole array value, including the nested object, so that
			// the next Read lands on property "c".
			JsonUtilities.DiscardNextBlock(reader);
			reader.Read();
			Assert.Equal(JsonToken.PropertyName, reader.TokenType);
			Assert.Equal("c", reader.Value);
		}
	}
}
