/*
 * Builds a floating panel with a 25-pixel caption row above the body, holding the title on the
 * left and the roll, full and close buttons on the right. Because the caption is on top, rolling
 * only shrinks the height and needs no move. The roll handler here just restores the bar's top
 * rounding after an unroll. The threshold arrays and the [4, 3] mode table map a point to an
 * OperatingModeEnum value by Y band and then by X band.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// Interaktionslogik für FloatingPanelVerticalTop
    /// </summary>
    public class FloatingPanelVerticalTop : FloatingPanelVertical
    {

        public FloatingPanelVerticalTop(PanelProperties Props)
            : base(Props)
        {
            // Grid erstellen.
            Grid pRootGrid = new Grid();
            // The base constructor must already have created PanelLayoutRoot.
            PanelLayoutRoot.Child = pRootGrid;

            #region "CaptionArea-BodyArea-Grid"
            // hauptzeilendefinition erstellen
            PanelCaptionArea = new RowDefinition()
            {
                Height = new GridLength(25)
            };
            // The caption row is added first, so it is row 0 at the top, fixed at 25 pixels. The
            // body row added next takes the remaining star height.
            pRootGrid.RowDefinitions.Add(PanelCaptionArea);
            PanelBodyArea = new RowDefinition();
            pRootGrid.RowDefinitions.Add(PanelBodyArea);

            // captionbar erstellen
            PanelCaptionBar = new Border()
            {
                CornerRadius = new CornerRadius(2, 2, 0, 0),
                Background = PanelCaptionBarInactiveBackground
            };
            Grid.SetRow(PanelCaptionBar, 0);
            pRootGrid.Children.Add(PanelCaptionBar);
            // innerhalb der CaptionBar ein Grid erstellen

            Grid pCaptionGrid = new Grid();
            PanelCaptionBar.Child = pCaptionGrid;

            #endregion

            #region "Title TextBlock"
            // title
            PanelTitle = new TextBlock()
            {
                Text = "Title",
                FontSize = 12,
                Foreground = new SolidColorBrush(Colors.White),
                FontFamily = new FontFamily("Arial"),
                Margin = new Thickness(5, 0, 0, 0),
                VerticalAlignment = System.Windows.VerticalAlignment.Center
            };
            pCaptionGrid.Children.Add(PanelTitle);
            #endregion

            // Title and driver share the caption grid's single cell, one aligned left and one
            // aligned right.
            PanelCaptionDriver = new FloatingPanelCaptionDriver()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 5, 0)
            };

            pCaptionGrid.Children.Add(PanelCaptionDriver);

            //roll button
            ImageButton RollButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_roll_vt.png");
            RollButton.Click += new RoutedEventHandler(PanelRoll_ButtonClick);
            PanelCaptionDriver.AddUIElement(RollButton, "SOLVELIN_ROLL");

            // full button
            ImageButton FullButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_full.png");
            FullButton.Click += new RoutedEventHandler(PanelFull_ButtonClick);
            PanelCaptionDriver.AddUIElement(FullButton, "SOLVELIN_FULL");

            // close button
            ImageButton CloseButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_close.png");
            CloseButton.Click += new RoutedEventHandler(PanelClose_ButtonClick);
            PanelCaptionDriver.AddUIElement(CloseButton, "SOLVELIN_CLOSE");

            // Panelkörper
            PanelBodyBorder = new Border()
            {
                Background = new SolidColorBrush(),
                CornerRadius = new CornerRadius(0, 0, 2, 2)
            };
            // The body border is rounded at the bottom, since the caption closes off its top.
            PanelBodyBorder.Background = PanelInnerBorderInactiveBackground;
            Grid.SetRow(PanelBodyBorder, 1);
            pRootGrid.Children.Add(PanelBodyBorder);
            PanelBody = new Border()
            {
                Margin = new Thickness(5)
            };
            PanelBodyBorder.Child = PanelBody;
            PanelBodyContent = new ContentPresenter();
            PanelBody.Child = PanelBodyContent;
        }

        /// <summary>
        /// Unlike the bottom and right panels, FromColor sits at offset 0 here. The Vertical
        /// setting puts FromColor at the top, the outer edge, and Horizontal puts it on the left.
        /// Any other value keeps the default diagonal.
        /// </summary>
        protected override Brush CreateCaptionBarBrush(Color FromColor, Color ToColor)
        {
            // captionbar gradientbrush erstellen
            LinearGradientBrush pCaptionBarBrush = new LinearGradientBrush();
            switch (PanelCaptionBarColorGradientOrientation)
            {
                case PanelCaptionBarColorGradientOrientation.Vertical:
                    pCaptionBarBrush.StartPoint = new Point(0.5, 0);
                    pCaptionBarBrush.EndPoint = new Point(0.5, 1);
                    break;
                case PanelCaptionBarColorGradientOrientation.Horizontal:
                    pCaptionBarBrush.StartPoint = new Point(0, 0.5);
                    pCaptionBarBrush.EndPoint = new Point(1, 0.5);
                    break;
            }
            GradientStop ptoColorGradR = new GradientStop()
            {
                Color = FromColor,
                Offset = 0
            };
            pCaptionBarBrush.GradientStops.Add(ptoColorGradR);
            GradientStop pinpColorGradL = new GradientStop()
            {
                Color = ToColor,
                Offset = 1
            };
            pCaptionBarBrush.GradientStops.Add(pinpColorGradL);
            return pCaptionBarBrush;
        }

        /// <summary>
        /// The top edge never moves when rolling. When the panel ends up unrolled, only the
        /// caption's top corners are rounded again, undoing the all-round corners that rolling
        /// applies.
        /// </summary>
        protected override void This_OnFloatingPanelRoll(FloatingPanel sender, EventArgs e)
        {
            if (!PanelIsRolled)
            {
                double currPanelCorderRadius = PanelLayoutRoot.CornerRadius.TopLeft;
                PanelCaptionBar.CornerRadius = new CornerRadius(currPanelCorderRadius, currPanelCorderRadius, 0, 0);
            }
        }

        /// <summary>
        /// The body border is rounded only at the bottom, so BottomLeft is read.
        /// </summary>
        protected override double GetPanelBodyBorderCornerRadius()
        {
            return (PanelBodyBorder.CornerRadius.BottomLeft);
        }

        protected override double[] GetXThresholds() {
            return new double[4] { 0, _PanelResizeHotSpot, ActualWidth - _PanelResizeHotSpot, ActualWidth };
        }

        protected override double[] GetYThresholds() {
            // The third cut point is the caption height itself, so the bands are top hot spot,
            // caption, body and bottom hot spot. Example: with ActualHeight 200, caption 25 and
            // hot spot 5, the points are {0, 5, 25, 195, 200}.
            return new double[5] { 0, _PanelResizeHotSpot, PanelCaptionHeight.Value, ActualHeight - _PanelResizeHotSpot, ActualHeight };
        }

        /// <summary>
        /// The Header row comes before the Center row, matching the caption-above-body band order.
        /// </summary>
        protected override OperatingModeEnum[,] GetResTypeDefinition()
        {
            //Best practice: sid + direction double array '[direction,side]'
            OperatingModeEnum[,] ResTypeDefinition = new OperatingModeEnum[4, 3] {
                    { default(OperatingModeEnum), OperatingModeEnum.UpperBorder, OperatingModeEnum.UpperRightCorner },
                    { OperatingModeEnum.LeftBorder,  OperatingModeEnum.Header, OperatingModeEnum.RightBorder },
                    { OperatingModeEnum.LeftBorder,  OperatingModeEnum.Center, OperatingModeEnum.RightBorder },
                    { OperatingModeEnum.BottomLeftCorner,  OperatingModeEnum.BottomBorder,   OperatingModeEnum.BottomRightCorner }
            };
            return ResTypeDefinition;
        }

    }
}
