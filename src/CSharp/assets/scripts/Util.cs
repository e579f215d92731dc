/*
 * Formats numbers the same in any culture, 20000 as 20,000 and 3 as 3.0, and adds a TextMesh
 * extension that skips writing unchanged text unless forced.
 */
using UnityEngine;
using System.Globalization;

public static class Util
{
	public static string FormatCash(int cash)
	{
		return cash.ToString("N0", CultureInfo.InvariantCulture);
	}

	public static string FormatFloat(float f)
	{
		return f.ToString("F1", CultureInfo.InvariantCulture);
	}

	public static void SetText(this TextMesh textMesh, string text, bool force = true)
	{
		if (force || textMesh.text != text)
		{
			textMesh.text = text;
		}
	}
}
