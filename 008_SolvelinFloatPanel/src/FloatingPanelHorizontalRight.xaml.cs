/*
 * Builds a floating panel whose caption bar is a fixed 25-pixel column on its right edge, with the
 * body filling the space to its left. The constructor assembles the visual tree under
 * PanelLayoutRoot and fills the protected members that the overrides below read later. The
 * overrides supply the caption gradient direction and the sideways shift that keeps the caption
 * bar in place when the panel rolls. They also supply the hit-test data: the X and Y cut points
 * split the panel into bands, and the mode table maps each pair of bands to an OperatingModeEnum
 * value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// Interaktionslogik für FloatingPanelHorizontalRight
    /// </summary>
    public class FloatingPanelHorizontalRight : FloatingPanelHorizontal
    {
        public FloatingPanelHorizontalRight(PanelProperties Props)
            : base(Props)
        {
            // Rootgrid Definieren
            Grid pRootGrid = new Grid();
            // PanelLayoutRoot must already exist when base(Props) returns, because the root grid
            // goes into it first. The body column is added before the caption column, so the
            // caption takes index 1, the right side.
            PanelLayoutRoot.Child = pRootGrid;

            // hauptspaltendefinition erstellen
            PanelBodyArea = new ColumnDefinition();
            pRootGrid.ColumnDefinitions.Add(PanelBodyArea);
            PanelCaptionArea = new ColumnDefinition()
            {
                Width = new GridLength(25)
            };
            pRootGrid.ColumnDefinitions.Add(PanelCaptionArea);

            // border für die captionbar erstellen
            PanelCaptionBar = new Border()
            {
                CornerRadius = new CornerRadius(0, 2, 2, 0),
                Background = PanelCaptionBarInactiveBackground
            };
            // Only the caption bar's right corners are rounded, so its left side joins the body
            // flush.
            Grid.SetColumn(PanelCaptionBar, 1);
            pRootGrid.Children.Add(PanelCaptionBar);
            // innerhalb der CaptionBar ein StackPanel erstellen

            StackPanel pCaptionStackPanel = new StackPanel()
            {
                Margin = new Thickness(0, 5, 5, 0)
            };
            PanelCaptionBar.Child = pCaptionStackPanel;
            // The vertical driver stacks buttons top to bottom in the order they are added: close,
            // then full, then roll.
            PanelCaptionDriver = new FloatingPanelCaptionDriver()
            {
                Orientation = Orientation.Vertical,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            //Panel im Grid oben rechts
            pCaptionStackPanel.Children.Add(PanelCaptionDriver);

            // close button
            ImageButton CloseButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_close.png");
            CloseButton.Click += new RoutedEventHandler(PanelClose_ButtonClick);
            PanelCaptionDriver.AddUIElement(CloseButton, "SOLVELIN_CLOSE");

            // full button
            ImageButton FullButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_full.png");
            FullButton.Click += new RoutedEventHandler(PanelFull_ButtonClick);
            PanelCaptionDriver.AddUIElement(FullButton, "SOLVELIN_FULL");

            // rollbutton
            ImageButton RollButton = new ImageButton("pack://application:,,,/Solvelin.FloatPanel;component/Img/pa_roll_hr.png");
            RollButton.Click += new RoutedEventHandler(PanelRoll_ButtonClick);
            PanelCaptionDriver.AddUIElement(RollButton, "SOLVELIN_ROLL");

            //title
            PanelTitle = new TextBlock()
            {
                Text = "Title",
                FontSize = 12,
                Foreground = new SolidColorBrush(Colors.White),
                FontFamily = new FontFamily("Arial")
            };

            // A positive angle turns the text clockwise about its top-left corner, so the title
            // reads downward along the narrow bar. The group holds only this rotation.
            RotateTransform TitleRotateTransform = new RotateTransform()
            {
                Angle = 90
            };

            TranslateTransform TitleTranslateTransform = new TranslateTransform()
            {
                X = 0,
                Y = 0
            };

            TransformGroup TitleTransformGroup = new TransformGroup();

            TitleTransformGroup.Children.Add(TitleRotateTransform);

            PanelTitle.RenderTransform = TitleTransformGroup;

            // The zero-size canvas adds no layout size of its own, so the rotated text can reach
            // past it without widening the 25-pixel column. Right alignment and the 15-pixel top
            // margin place the text origin at the bar's top right, below the buttons.
            Canvas pTitleCanvas = new Canvas()
            {
                Width = 0,
                Height = 0,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 15, 0, 0)
            };

            pTitleCanvas.Children.Add(PanelTitle);

            //end:title

            pCaptionStackPanel.Children.Add(pTitleCanvas);
            // Panelkörper links
            PanelBodyBorder = new Border()
            {
                Background = new SolidColorBrush(Color.FromArgb(255, 245, 245, 220)),
                CornerRadius = new CornerRadius(2, 0, 0, 2)
            };
            // This replaces the beige initializer brush, so the body starts with the inactive
            // background.
            PanelBodyBorder.Background = PanelInnerBorderInactiveBackground;
            Grid.SetColumn(PanelBodyBorder, 0);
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
        /// Because the bar is a vertical strip, the Vertical setting runs the gradient left to
        /// right and Horizontal runs it top to bottom. FromColor sits at offset 1, the right or
        /// bottom edge, and ToColor at offset 0. Any other value keeps the brush's default diagonal
        /// from (0,0) to (1,1).
        /// </summary>
        protected override Brush CreateCaptionBarBrush(Color FromColor, Color ToColor)
        {
            // captionbar gradientbrush erstellen
            LinearGradientBrush pCaptionBarBrush = new LinearGradientBrush();
            switch (PanelCaptionBarColorGradientOrientation)
            {
                case PanelCaptionBarColorGradientOrientation.Vertical:
                    pCaptionBarBrush.StartPoint = new Point(0, 0.5);
                    pCaptionBarBrush.EndPoint = new Point(1, 0.5);
                    break;
                case PanelCaptionBarColorGradientOrientation.Horizontal:
                    pCaptionBarBrush.StartPoint = new Point(0.5, 0);
                    pCaptionBarBrush.EndPoint = new Point(0.5, 1);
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
        /// Moves the left edge so the right-hand caption bar stays put while the width changes.
        /// Example: with Left 100, standard width 300 and rolled width 30, the rolled branch gives
        /// 100 + 300 - 30 = 370, and the unrolled branch gives 370 - 300 + 30 = 100. When
        /// PanelIsFull, the full-size width is used instead and resize is false.
        /// </summary>
        protected override void This_OnFloatingPanelRoll(FloatingPanel sender, EventArgs e)
        {
            double xpos, panelwidth;
            bool resize;
            if (PanelIsRolled)
            {
                if (PanelIsFull)
                {
                    resize = false;
                    panelwidth = _PanelFullSizeWidth;
                }
                else
                {
                    resize = true;
                    panelwidth = _StandardWidth;
                }
                xpos = Canvas.GetLeft(this) + panelwidth - GetPanelRolledWidth();
                PanelSetPositionX(xpos, resize);
            }
            else
            {
                if (PanelIsFull)
                {
                    resize = false;
                    panelwidth = _PanelFullSizeWidth;
                }
                else
                {
                    resize = true;
                    panelwidth = _StandardWidth;
                }
                xpos = Canvas.GetLeft(this) - panelwidth + GetPanelRolledWidth();
                PanelSetPositionX(xpos, resize);
                // On unroll, the caption bar's rounding is limited to its right side again, using
                // the layout root's top-left radius.
                double currPanelCorderRadius = PanelLayoutRoot.CornerRadius.TopLeft;
                PanelCaptionBar.CornerRadius = new CornerRadius(0, currPanelCorderRadius, currPanelCorderRadius, 0);
            }
        }

        protected override double GetPanelBodyBorderCornerRadius()
        {
            return (PanelBodyBorder.CornerRadius.TopLeft);
        }

        /// <summary>
        /// Five cut points give four X bands: left hot spot, body, caption, right hot spot.
        /// Example: with ActualWidth 300, caption width 25 and a hot spot of 5, the points are {0,
        /// 5, 275, 295, 300}, so x = 280 falls in the caption band.
        /// </summary>
        protected override double[] GetXThresholds() {
            return new double[5] { 0, _PanelResizeHotSpot, ActualWidth - PanelCaptionWidth.Value, ActualWidth - _PanelResizeHotSpot, ActualWidth };
        }

        protected override double[] GetYThresholds() {
            return new double[4] { 0, _PanelResizeHotSpot, ActualHeight - _PanelResizeHotSpot, ActualHeight };
        }

        /// <summary>
        /// Rows follow the three Y bands and columns the four X bands. The middle row maps the body
        /// band to Center and the caption band to Header.
        /// </summary>
        protected override OperatingModeEnum[,] GetResTypeDefinition()
        {
            //Best practice: sid + direction double array '[direction,side]'
            OperatingModeEnum[,] ResTypeDefinition = new OperatingModeEnum[3, 4] {
                    { default(OperatingModeEnum), OperatingModeEnum.UpperBorder, OperatingModeEnum.UpperBorder, OperatingModeEnum.UpperRightCorner },
                    { OperatingModeEnum.LeftBorder, OperatingModeEnum.Center,  OperatingModeEnum.Header,  OperatingModeEnum.RightBorder },
                    { OperatingModeEnum.BottomLeftCorner,  OperatingModeEnum.BottomBorder, OperatingModeEnum.BottomBorder, OperatingModeEnum.BottomRightCorner }
            };
            return ResTypeDefinition;
        }
    }
}
