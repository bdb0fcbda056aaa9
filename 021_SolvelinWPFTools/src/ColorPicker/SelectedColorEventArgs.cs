/*
 * Carries the colour a picker selected as an event payload, and defines an immutable hue,
 * saturation and value triple set once at construction.
 */
using System;
using System.Windows.Media;

namespace Solvelin.WPFTools.ColorPicker
{
	public class SelectedColorEventArgs : EventArgs
	{
		public readonly Color SelectedColor;
		public SelectedColorEventArgs(Color color)
		{
			SelectedColor = color;
		}
	}

	internal struct HSV
	{
		private readonly double m_hue;
		private readonly double m_saturation;
		private readonly double m_value;
		public HSV(double hue, double saturation, double value)
		{
			m_hue = hue;
			m_saturation = saturation;
			m_value = value;
		}
		public double Hue { get { return m_hue; } }
		public double Saturation { get { return m_saturation; } }
		public double Value { get { return m_value; } }
	}
}
