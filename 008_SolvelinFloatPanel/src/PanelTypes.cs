/*
 * Shared types for the floating panels: event kinds, the handler signature, the gradient
 * orientation, the panel layout kinds and the settings struct.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Solvelin.FloatPanel
{
    public enum FloatingPanelEventEnum
    {
        Roll = 0,
        UnRoll = 1,
        Full = 2,
        Dock = 3,
        UnDock = 4,
        Open = 5,
        Close = 6,
        Transparent = 7,
        FullColor = 8,
        Remove = 9
    }

    /// <summary>
    /// The roll and close handlers in the panel classes and ModalPanel match this signature.
    /// </summary>
    public delegate void FloatingPanelEventHandler(FloatingPanel sender, EventArgs e);

    public enum PanelCaptionBarColorGradientOrientation
    {
        Vertical = 0,
        Horizontal = 1
    }

    public enum PanelType
    {
        VerticalTop = 0,
        VerticalBottom = 1,
        HorizontalLeft = 2,
        HorizontalRight = 3,
        HorizontalDockLeft = 4
    }

    /// <summary>
    /// Value-type settings bag passed to every panel constructor. Because it is a struct, each copy
    /// holds its own field values, but the Brush and FrameworkElement fields still refer to shared
    /// objects.
    /// </summary>
    public struct PanelProperties
    {
        public string PanelID;
        public double Width;
        public double Height;
        public int PosX;
        public int PosY;
        public bool SetPosition;
        public bool SetDimension;
        public FrameworkElement Content;
        public PanelType PanelType;
        public double TransparencyValue;
        public PanelCaptionBarColorGradientOrientation CaptionBarColorGradientOrientation;
        public Color CaptionBarFromColor;
        public Color CaptionBarToColor;
        public Brush CaptionBarBackground;
        public Brush InnerBorderBackground;
        public Color CaptionBarInactiveFromColor;
        public Color CaptionBarInactiveToColor;
        public Brush InnerBorderInactiveBackground;
        public Brush CaptionBarInactiveBackground;
        public Color CaptionBarRolledFromColor;
        public Color CaptionBarRolledToColor;
        public Brush InnerBorderRolledBackground;
        public Brush CaptionBarRolledBackground;
    }
}
