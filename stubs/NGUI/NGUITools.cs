// Stand-in for the UI widget kit's NGUITools helpers (the text ones the game calls).
using System;
using System.Text;

public static class NGUITools
{
	/// <summary>
	/// Removes the kit's colour symbols from text: [RRGGBB], [RRGGBBAA] and the closing [-].
	/// </summary>
	public static string StripColorSymbols(string text)
	{
		if (text == null)
		{
			return null;
		}
		StringBuilder result = new StringBuilder(text.Length);
		int i = 0;
		while (i < text.Length)
		{
			int length = ColorSymbolLength(text, i);
			if (length > 0)
			{
				i += length;
				continue;
			}
			result.Append(text[i]);
			i++;
		}
		return result.ToString();
	}

	private static int ColorSymbolLength(string text, int index)
	{
		if (text[index] != '[')
		{
			return 0;
		}
		if (index + 2 < text.Length && text[index + 1] == '-' && text[index + 2] == ']')
		{
			return 3;
		}
		foreach (int digits in new[] { 6, 8 })
		{
			int close = index + digits + 1;
			if (close < text.Length && text[close] == ']' && IsHex(text, index + 1, digits))
			{
				return digits + 2;
			}
		}
		return 0;
	}

	private static bool IsHex(string text, int start, int count)
	{
		for (int i = start; i < start + count; i++)
		{
			if (!Uri.IsHexDigit(text[i]))
			{
				return false;
			}
		}
		return true;
	}
}
