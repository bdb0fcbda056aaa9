/*
 * Parses hex colour text, with or without a hash, and writes colours back as alpha-first hex or as
 * an RGB string.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace Solvelin.WPFTools.Colors
{
	public static class ColorConverter
	{
		/// <summary>
		/// Create a color from a hex string.
		/// </summary>
		public static Color ColorFromHex(this string cHexString)
		{
			Color color = System.Windows.Media.Colors.Black;
			// Strips every '#' and gives six digits an opaque FF alpha, so '#FF8000' parses to A
			// 255, R 255, G 128, B 0. A null input throws here, outside the try.
			string colorString = cHexString.Replace("#", string.Empty);
			if (colorString.Length == 6) colorString = "FF" + colorString;
			try
			{
				byte a = (byte)int.Parse(colorString.Substring(0, 2), NumberStyles.HexNumber);
				byte r = (byte)int.Parse(colorString.Substring(2, 2), NumberStyles.HexNumber);
				byte g = (byte)int.Parse(colorString.Substring(4, 2), NumberStyles.HexNumber);
				byte b = (byte)int.Parse(colorString.Substring(6, 2), NumberStyles.HexNumber);
				color = Color.FromArgb(a, r, g, b);
			}
			catch { }
			return color;
		}

		/// <summary>
		/// Convert a color to a hex string.
		/// </summary>
		public static string ToHexString(this Color c) { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", c.A, c.R, c.G, c.B); }

		public static string ToRgbString(this Color c) { return string.Format("RGB({0},{1},{2})", c.R, c.G, c.B); }
	}
}
