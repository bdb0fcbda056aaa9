/*
 * Builds a floating panel whose caption is a vertical strip on the left, holding a rotated title
 * and a column of close, full and roll buttons, with the body in a second grid column to its
 * right. It also supplies the hooks the base class calls: the caption gradient brush, the corner
 * radii used when the panel rolls and unrolls, and two threshold arrays plus a region map. Those
 * arrays cut the panel into cells, and each cell is tagged with a border, corner, header or center
 * mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// Horizontal floating panel - left titlebar.
    /// </summary>
    public class FloatingPanelHorizontalLeft : FloatingPanelHorizontal
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FloatingPanelHorizontalLeft" /> class.
        /// </summary>
        /// <param name="Props">Panel properties.</param>
        public FloatingPanelHorizontalLeft(PanelProperties Props)
            : base(Props)
        {
            // The panel is a two-column grid: column 0 holds the caption bar and column 1 holds
            // the body. The body column has no width set, so it takes the default star width and
            // fills whatever the 25 caption column leaves.
            Grid Layout = new Grid();
            this.PanelLayoutRoot.Child = Layout;

            this.PanelCaptionArea = new ColumnDefinition();
            this.PanelCaptionArea.Width = new GridLength(25);
            Layout.ColumnDefinitions.Add(this.PanelCaptionArea);

            this.PanelBodyArea = new ColumnDefinition();
            Layout.ColumnDefinitions.Add(this.PanelBodyArea);

            this.PanelCaptionBar = new Border();
            // Only the left corners are rounded, because the caption bar meets the body border on
            // its right side.
            this.PanelCaptionBar.CornerRadius = new CornerRadius(2, 0, 0, 2);
            this.PanelCaptionBar.Background = this.PanelCaptionBarInactiveBackground;
            Grid.SetColumn(this.PanelCaptionBar, 0);

            Layout.Children.Add(this.PanelCaptionBar);

            Grid TitleBarLayout = new Grid();
            this.PanelCaptionBar.Child = TitleBarLayout;

            this.PanelTitle = new TextBlock();
            this.PanelTitle.Text = "Title";
            this.PanelTitle.FontSize = 12;
            this.PanelTitle.Foreground = new SolidColorBrush(Colors.White);
            this.PanelTitle.FontFamily = new FontFamily("Arial");

            // A 270 degree rotation turns the title so it reads bottom to top along the vertical
            // strip. The translate transform is built but never added to the group, so only the
            // rotation applies.
            RotateTransform rtransform = new RotateTransform();
            rtransform.Angle = 270;
            TranslateTransform ttransform = new TranslateTransform();
            ttransform.X = 0;
            ttransform.Y = 20;

            TransformGroup transformgroup = new TransformGroup();
            transformgroup.Children.Add(rtransform);

            this.PanelTitle.RenderTransform = transformgroup;

            // The zero-size canvas is anchored bottom-left with a 5 margin. It acts as a pivot
            // point, so the rotated title grows upward from near the bottom of the caption bar and
            // is not clipped by the canvas.
            Canvas Path = new Canvas();
            Path.Width = 0;
            Path.Height = 0;
            Path.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            Path.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            Path.Margin = new Thickness(5, 0, 0, 5);
            Path.Children.Add(this.PanelTitle);

            TitleBarLayout.Children.Add(Path);

            // The caption buttons stack top to bottom, starting at the top-left of the strip.
            this.PanelCaptionDriver = new FloatingPanelCaptionDriver();
            this.PanelCaptionDriver.Orientation = Orientation.Vertical;
            this.PanelCaptionDriver.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            this.PanelCaptionDriver.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.PanelCaptionDriver.Margin = new Thickness(5, 5, 0, 0);
            TitleBarLayout.Children.Add(this.PanelCaptionDriver);

            // Each button is registered under a string key. This lets the key be used to find or
            // remove the button later.
            ImageButton ImgCloseButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_close.png");
            ImgCloseButton.Click += new RoutedEventHandler(PanelClose_ButtonClick);
            this.PanelCaptionDriver.AddUIElement(ImgCloseButton, "SOLVELIN_CLOSE");

            ImageButton ImgFullButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_full.png");
            ImgFullButton.Click += new RoutedEventHandler(PanelFull_ButtonClick);
            this.PanelCaptionDriver.AddUIElement(ImgFullButton, "SOLVELIN_FULL");

            ImageButton ImgRollButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_roll_hl.png");
            ImgRollButton.Click += new RoutedEventHandler(PanelRoll_ButtonClick);
            this.PanelCaptionDriver.AddUIElement(ImgRollButton, "SOLVELIN_ROLL");

            this.PanelBodyBorder = new Border();
            this.PanelBodyBorder.Background = new SolidColorBrush(Color.FromArgb(255, 245, 245, 220));
            this.PanelBodyBorder.CornerRadius = new CornerRadius(0, 2, 2, 0);
            // This overrides the beige brush set just above, so the inactive background is what
            // the body border shows first.
            this.PanelBodyBorder.Background = this.PanelInnerBorderInactiveBackground;
            Grid.SetColumn(this.PanelBodyBorder, 1);

            Layout.Children.Add(this.PanelBodyBorder);

            // The 5 margin is the gap between the body border and the hosted content. Content goes
            // into the ContentPresenter, not into PanelBody directly.
            this.PanelBody = new Border();
            this.PanelBody.Margin = new Thickness(5);
            this.PanelBodyBorder.Child = this.PanelBody;

            this.PanelBodyContent = new ContentPresenter();
            this.PanelBody.Child = this.PanelBodyContent;
        }

        /// <summary>
        /// Creates the caption bar brush.
        /// </summary>
        /// <param name="FromColor">From color.</param>
        /// <param name="ToColor">To color.</param>
        protected override Brush CreateCaptionBarBrush(Color FromColor, Color ToColor)
        {
            LinearGradientBrush LGradientBrush = new LinearGradientBrush();

            // The gradient axis follows the strip's geometry. Vertical runs left to right, across
            // the narrow strip. Horizontal runs bottom to top, along it. Any other value keeps the
            // brush's default diagonal from (0,0) to (1,1).
            switch (this.PanelCaptionBarColorGradientOrientation)
            {
                case PanelCaptionBarColorGradientOrientation.Vertical:
                    LGradientBrush.StartPoint = new Point(0, 0.5);
                    LGradientBrush.EndPoint = new Point(1, 0.5);
                    break;
                case PanelCaptionBarColorGradientOrientation.Horizontal:
                    LGradientBrush.StartPoint = new Point(0.5, 1);
                    LGradientBrush.EndPoint = new Point(0.5, 0);
                    break;
            }

            // FromColor sits at offset 0, the start point, and ToColor at offset 1, the end point.
            // With Horizontal, FromColor is therefore at the bottom of the strip.
            GradientStop Gradient = new GradientStop();
            Gradient.Color = FromColor;
            Gradient.Offset = 0;
            LGradientBrush.GradientStops.Add(Gradient);

            Gradient = new GradientStop();
            Gradient.Color = ToColor;
            Gradient.Offset = 1;
            LGradientBrush.GradientStops.Add(Gradient);

            return LGradientBrush;
        }

        /// <summary>
        /// Updates the radius of the caption bar corner on panel rolling.
        /// </summary>
        /// <param name="sender">Floating panel.</param>
        protected override void This_OnFloatingPanelRoll(FloatingPanel sender, EventArgs e)
        {
            // While rolled, the caption bar keeps the four equal corners that the rolled branch of
            // PanelRoll gives it. Only unrolling restores left-only rounding.
            if (this.PanelIsRolled)
            {
                return;
            }

            // Unrolling reuses the layout root's top-left radius for both left corners, so the
            // caption bar matches the outer border again.
            double sda = this.PanelLayoutRoot.CornerRadius.TopLeft;
            this.PanelCaptionBar.CornerRadius = new CornerRadius(sda, 0, 0, sda);
        }

        /// <summary>
        /// Gets the size of the panel body border corner radius.
        /// </summary>
        /// <returns>Panel body border corner radius.</returns>
        protected override double GetPanelBodyBorderCornerRadius()
        {
            // The body's top-right radius is 2, as set in the constructor. When rolled, PanelRoll
            // applies this radius to all four caption corners, because only the caption strip then
            // remains visible.
            return this.PanelBodyBorder.CornerRadius.TopRight;
        }

        /// <summary>
        /// Gets the mouse sensitive vertical coordinates for correct panel resizing.
        /// </summary>
        /// <returns>Array with relevant vertical coordinates.</returns>
        protected override double[] GetXThresholds()
        {
            // The five X values make four horizontal bands: the left resize edge, the caption
            // strip, the body up to the right resize edge, and the right resize edge. For example,
            // with width 300, hot spot 5 and caption width 25, the values are 0, 5, 25, 295 and
            // 300, so x = 15 falls in the second band.
            double[] XTresholds = new double[5] { 0,
                                                  this._PanelResizeHotSpot,
                                                  this.PanelCaptionWidth.Value,
                                                  this.ActualWidth - this._PanelResizeHotSpot,
                                                  this.ActualWidth };
            return XTresholds;
        }

        /// <summary>
        /// Gets the mouse sensitive horizontal coordinates for correct panel resizing.
        /// </summary>
        /// <returns>Array with relevant horizontal coordinates.</returns>
        protected override double[] GetYThresholds()
        {
            // The four Y values make three vertical bands: the top resize edge, the middle, and
            // the bottom resize edge.
            double[] YTresholds = new double[4] { 0,
                                                  this._PanelResizeHotSpot,
                                                  this.ActualHeight - this._PanelResizeHotSpot,
                                                  this.ActualHeight };
            return YTresholds;
        }

        /// <summary>
        /// Gets the map of floating panel regions.
        /// </summary>
        /// <returns>Multi dimensional array with panel region definition.</returns>
        protected override OperatingModeEnum[,] GetResTypeDefinition()
        {
            // The three rows match the three gaps between the Y thresholds, and the four columns
            // match the four gaps between the X thresholds.
            OperatingModeEnum[,] Regions = new OperatingModeEnum[3, 4];

            // Cell [0,0], the top-left corner, is never assigned, so it holds the enum's zero
            // value.
            Regions[0, 1] = OperatingModeEnum.UpperBorder;
            Regions[0, 2] = OperatingModeEnum.UpperBorder;
            Regions[0, 3] = OperatingModeEnum.UpperRightCorner;
            Regions[1, 0] = OperatingModeEnum.LeftBorder;
            // The caption band of the middle row is Header and the body band is Center. In the
            // earlier example, x = 15 with y in the middle band lands on Header.
            Regions[1, 1] = OperatingModeEnum.Header;
            Regions[1, 2] = OperatingModeEnum.Center;
            Regions[1, 3] = OperatingModeEnum.RightBorder;
            Regions[2, 0] = OperatingModeEnum.BottomLeftCorner;
            Regions[2, 1] = OperatingModeEnum.BottomBorder;
            Regions[2, 2] = OperatingModeEnum.BottomBorder;
            Regions[2, 3] = OperatingModeEnum.BottomRightCorner;

            return Regions;
        }
    }
}
