/*
 * Builds a floating panel whose 25-pixel caption row sits under the body, with the title on the
 * left and the roll, full and close buttons on the right. Because the caption is at the bottom,
 * rolling changes the height and also moves the panel's top, so the bar stays where the user sees
 * it. The threshold arrays split the panel into three X bands and four Y bands. The mode table,
 * indexed by Y band and then by X band, turns a position into an OperatingModeEnum value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// Interaktionslogik für FloatingPanelVerticalBottom
    /// </summary>
    public class FloatingPanelVerticalBottom : FloatingPanelVertical
    {

        /// <summary>
        /// Erstellt ein neues Panel
        /// </summary>
        public FloatingPanelVerticalBottom(PanelProperties Props)
            : base(Props)
        {
            // Grid erstellen.
            Grid pRootGrid = new Grid();
            // The root grid goes into PanelLayoutRoot, which the base constructor must already
            // have created.
            PanelLayoutRoot.Child = pRootGrid;

            #region "BodyArea-CaptionArea-Grid"
            // hauptzeilendefinition erstellen
            PanelBodyArea = new RowDefinition();
            pRootGrid.RowDefinitions.Add(PanelBodyArea);
            // The caption row is added second, so it is row 1, the bottom. It is fixed at 25
            // pixels, and the body row keeps star height and takes the rest.
            PanelCaptionArea = new RowDefinition()
            {
                Height = new GridLength(25)
            };
            pRootGrid.RowDefinitions.Add(PanelCaptionArea);

            // captionbar erstellen
            PanelCaptionBar = new Border()
            {
                CornerRadius = new CornerRadius(0, 0, 2, 2),
                Background = PanelCaptionBarInactiveBackground
            };
            // Only the bottom corners are rounded, so the bar meets the body flush along its top
            // edge.
            Grid.SetRow(PanelCaptionBar, 1);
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

            // Title and driver share one grid cell. The title aligns left and the driver aligns
            // right, so they only overlap when the bar is too narrow for both.
            PanelCaptionDriver = new FloatingPanelCaptionDriver()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 5, 0)
            };

            pCaptionGrid.Children.Add(PanelCaptionDriver);

            //roll button
            ImageButton RollButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_roll_vb.png");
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
                Background = new SolidColorBrush(Color.FromArgb(255, 245, 245, 220)),
                CornerRadius = new CornerRadius(2, 2, 0, 0)
            };
            // The inactive brush replaces the initializer's beige, and the body's rounded corners
            // are its top ones.
            PanelBodyBorder.Background = PanelInnerBorderInactiveBackground;
            Grid.SetRow(PanelBodyBorder, 0);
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
        /// The Vertical setting runs top to bottom with FromColor at the bottom, the bar's outer
        /// edge. The Horizontal setting runs right to left with FromColor on the left. Any other
        /// value keeps the default diagonal.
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
                    pCaptionBarBrush.StartPoint = new Point(1, 0.5);
                    pCaptionBarBrush.EndPoint = new Point(0, 0.5);
                    break;
            }
            GradientStop ptoColorGradR = new GradientStop()
            {
                Color = ToColor,
                Offset = 0
            };
            pCaptionBarBrush.GradientStops.Add(ptoColorGradR);
            GradientStop pinpColorGradL = new GradientStop()
            {
                Color = FromColor,
                Offset = 1
            };
            pCaptionBarBrush.GradientStops.Add(pinpColorGradL);
            return pCaptionBarBrush;
        }

        /// <summary>
        /// Keeps the bottom caption bar fixed on screen. Example: with Top 100, standard height 200
        /// and rolled height 29, the rolled branch gives 100 + 200 - 29 = 271, and the unrolled
        /// branch gives 271 - 200 + 29 = 100. When PanelIsFull, the full-size height is used with
        /// resize false.
        /// </summary>
        protected override void This_OnFloatingPanelRoll(FloatingPanel sender, EventArgs e)
        {
            double ypos, panelheight;
            bool resize;
            if (PanelIsRolled)
            {
                if (PanelIsFull)
                {
                    resize = false;
                    panelheight = _PanelFullSizeHeight;
                }
                else
                {
                    resize = true;
                    panelheight = _StandardHeight;
                }
                ypos = Canvas.GetTop(this) + panelheight - GetPanelRolledHeight();
                PanelSetPositionY(ypos, resize);
            }
            else
            {
                if (PanelIsFull)
                {
                    resize = false;
                    panelheight = _PanelFullSizeHeight;
                }
                else
                {
                    resize = true;
                    panelheight = _StandardHeight;
                }
                ypos = Canvas.GetTop(this) - panelheight + GetPanelRolledHeight();
                PanelSetPositionY(ypos, resize);
                // After unrolling, only the caption's bottom corners are rounded again, using the
                // layout root's top-left radius.
                double currPanelCorderRadius = PanelLayoutRoot.CornerRadius.TopLeft;
                PanelCaptionBar.CornerRadius = new CornerRadius(0, 0, currPanelCorderRadius, currPanelCorderRadius);
            }
        }

        /// <summary>
        /// The body border is rounded on top, so its top-left radius is the one that matters.
        /// </summary>
        protected override double GetPanelBodyBorderCornerRadius()
        {
            return (PanelBodyBorder.CornerRadius.TopLeft);
        }

        protected override double[] GetXThresholds() {
            return new double[4] { 0, _PanelResizeHotSpot, ActualWidth - _PanelResizeHotSpot, ActualWidth };
        }

        /// <summary>
        /// Five cut points give four Y bands: top hot spot, body, caption, bottom hot spot.
        /// Example: with ActualHeight 200, caption 25 and hot spot 5, the points are {0, 5, 175,
        /// 195, 200}, so y = 180 hits the caption.
        /// </summary>
        protected override double[] GetYThresholds() {
            return new double[5] { 0, _PanelResizeHotSpot, ActualHeight - PanelCaptionHeight.Value, ActualHeight - _PanelResizeHotSpot, ActualHeight };
        }

        /// <summary>
        /// Rows follow the four Y bands and columns the three X bands. The caption row marks only
        /// its middle cell as Header, so its side cells still resize.
        /// </summary>
        protected override OperatingModeEnum[,] GetResTypeDefinition()
        {
            //Best practice: sid + direction double array '[direction,side]'
            OperatingModeEnum[,] ResTypeDefinition = new OperatingModeEnum[4, 3] {
                    { default(OperatingModeEnum), OperatingModeEnum.UpperBorder, OperatingModeEnum.UpperRightCorner },
                    { OperatingModeEnum.LeftBorder,  OperatingModeEnum.Center, OperatingModeEnum.RightBorder },
                    { OperatingModeEnum.LeftBorder,  OperatingModeEnum.Header, OperatingModeEnum.RightBorder },
                    { OperatingModeEnum.BottomLeftCorner,  OperatingModeEnum.BottomBorder,   OperatingModeEnum.BottomRightCorner }
            };
            return ResTypeDefinition;
        }

    }
}
