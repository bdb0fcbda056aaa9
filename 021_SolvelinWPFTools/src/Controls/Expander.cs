/*
 * Templated header-and-body control that hides or shows its body when the header is clicked. Each
 * dependency property's change callback calls an Update method that writes into template parts,
 * and each of those methods skips parts that are still null, so setting properties before the
 * template exists is harmless. OnApplyTemplate looks the parts up, attaches the click handlers and
 * then reruns the Update methods so the parts reflect values set earlier. Changes to IsEnabled
 * switch the visual state and raise OnDisabled when the control becomes disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace Solvelin.WPFTools.Controls
{
    public class Expander : Control
    {
        /// <summary>
        /// These are the names the template must give its parts. A part of the wrong type makes the
        /// cast in OnApplyTemplate throw, while a missing part is just left null.
        /// </summary>
        private const string PART_Header = "PART_Header";
        private const string PART_HeaderExpanded = "PART_HeaderExpanded";
        private const string PART_HeaderExpandedBackground = "PART_HeaderExpandedBackground";
        private const string PART_Body = "PART_Body";
        private const string PART_Rotation = "PART_Rotation";


        /// <summary>
        /// Per-instance brushes for the expanded header's background: this one is used with opacity
        /// 0.5 when KeepHeaderVisibility is false, and the white one with opacity 0.9 when it is
        /// true.
        /// </summary>
        private SolidColorBrush _DefaultExBackground = new SolidColorBrush(Colors.DefaultColors.Color(Colors.ColorName.LightGray));
        private SolidColorBrush _ExtendedExBackground = new SolidColorBrush(Colors.DefaultColors.Color(Colors.ColorName.White));

        /// <summary>
        /// Raised only on the transition to disabled, not when the control is enabled again.
        /// </summary>
        public event EventHandler OnDisabled;

        public Orientation Orientation
        {
            get { return  (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyProperty OrientationProperty
            = DependencyProperty.Register(
                 "Orientation",
                 typeof(Orientation),
                 typeof(Expander),
                 new PropertyMetadata(
                     Orientation.Vertical,
                     new PropertyChangedCallback(Orientation_Callback)
                 ));

        private static void Orientation_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Expander owner = (Expander)d;
            owner.UpdateOrientation();
        }
        /// <summary>
        /// Horizontal puts the expanded header on the left and sets the rotation to 0 degrees;
        /// Vertical, the default, puts it on the right and rotates it by 90 degrees.
        /// </summary>
        private void UpdateOrientation()
        {
            switch (Orientation)
            {
                case System.Windows.Controls.Orientation.Horizontal:
                    if (partHeaderExpanded != null)
                    {
                        partHeaderExpanded.HorizontalAlignment = HorizontalAlignment.Left;
                    }
                    if (partRotation != null)
                    {
                        partRotation.Angle = 0;
                    }
                    break;
                case System.Windows.Controls.Orientation.Vertical:
                    if (partHeaderExpanded != null)
                    {
                        partHeaderExpanded.HorizontalAlignment = HorizontalAlignment.Right;
                    }
                    if (partRotation != null)
                    {
                        partRotation.Angle = 90;
                    }
                    break;
            }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so a new control starts expanded.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty
            = DependencyProperty.Register(
                 "IsExpanded",
                 typeof(bool),
                 typeof(Expander),
                 new PropertyMetadata(
                     true,
                     new PropertyChangedCallback(IsExpanded_Callback)
                 ));

        private static void IsExpanded_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Expander c = (Expander)d;
            c.UpdateIsExpanded();
        }
        /// <summary>
        /// With KeepHeaderVisibility false the two headers alternate: expanded shows the expanded
        /// header and the body and hides the plain header, while collapsed shows only the plain
        /// header. With it true the plain header stays visible in both states. The background brush
        /// and opacity depend only on KeepHeaderVisibility, not on IsExpanded.
        /// </summary>
        private void UpdateIsExpanded()
        {
            if (partHeader != null)
            {
                if (KeepHeaderVisibility)
                {
                    partHeader.Visibility = Visibility.Visible;
                }
                else
                {
                    partHeader.Visibility = IsExpanded ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            if (partHeaderExpanded != null)
            {
                partHeaderExpanded.Visibility = IsExpanded ? Visibility.Visible : Visibility.Collapsed;
            }
            if (partHeaderExpandedBackground != null)
            {
                partHeaderExpandedBackground.Background = KeepHeaderVisibility ? _ExtendedExBackground : _DefaultExBackground;
                partHeaderExpandedBackground.Opacity = KeepHeaderVisibility ? 0.9 : 0.5;
            }
            if (partBody != null)
            {
                partBody.Visibility = IsExpanded ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool KeepHeaderVisibility
        {
            get { return (bool)GetValue(KeepHeaderVisibilityProperty); }
            set { SetValue(KeepHeaderVisibilityProperty, value); }
        }

        public static readonly DependencyProperty KeepHeaderVisibilityProperty
            = DependencyProperty.Register(
                 "KeepHeaderVisibility",
                 typeof(bool),
                 typeof(Expander),
                 new PropertyMetadata(
                     false,
                     new PropertyChangedCallback(KeepHeaderVisibility_Callback)
                 ));
        /// <summary>
        /// Reuses UpdateIsExpanded because both header visibility and the background depend on this
        /// flag.
        /// </summary>
        private static void KeepHeaderVisibility_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Expander owner = (Expander)d;
            owner.UpdateIsExpanded();
        }

        public FrameworkElement HeaderContent
        {
            get { return (FrameworkElement)GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        public static readonly DependencyProperty HeaderContentProperty
            = DependencyProperty.Register(
                 "HeaderContent",
                 typeof(FrameworkElement),
                 typeof(Expander),
                 new PropertyMetadata(
                     null,
                     new PropertyChangedCallback(HeaderContent_Callback)
                 ));
        private static void HeaderContent_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Expander owner = (Expander)d;
            owner.UpdateHeaderContent();
        }
        /// <summary>
        /// The element is hosted directly as content, so it must not already have a parent
        /// elsewhere in the tree.
        /// </summary>
        private void UpdateHeaderContent()
        {
            if (partHeader != null)
            {
                partHeader.Content = HeaderContent;
            }
        }

        public FrameworkElement BodyContent
        {
            get { return (FrameworkElement)GetValue(BodyContentProperty); }
            set { SetValue(BodyContentProperty, value); }
        }

        public static readonly DependencyProperty BodyContentProperty
            = DependencyProperty.Register(
                 "BodyContent",
                 typeof(FrameworkElement),
                 typeof(Expander),
                 new PropertyMetadata(
                     null,
                     new PropertyChangedCallback(BodyContent_Callback)
                 ));
        private static void BodyContent_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Expander owner = (Expander)d;
            owner.UpdateBodyContent();
        }
        private void UpdateBodyContent()
        {
            if (partBody != null)
            {
                partBody.Content = BodyContent;
            }
        }

        /// <summary>
        /// Setting DefaultStyleKey makes WPF look up the default style and template keyed by this
        /// type; the base Control supplies no template with these parts.
        /// </summary>
        public Expander()
        {
            DefaultStyleKey = typeof(Expander);
            IsEnabledChanged += Expander_IsEnabledChanged;
        }

        /// <summary>
        /// Raises OnDisabled before switching the visual state, and only when the new value is
        /// false.
        /// </summary>
        private void Expander_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                if (OnDisabled != null)
                {
                    OnDisabled(this, new EventArgs());
                }
            }
            SetState_IsEnabled();
        }
        /// <summary>
        /// Despite its name, this handler is attached to MouseLeftButtonDown, so the toggle happens
        /// when the button is pressed. Each press flips IsExpanded and runs its callback.
        /// </summary>
        private void Header_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsExpanded = !IsExpanded;
        }

        /// <summary>
        /// The template is expected to define visual states named Normal and Disabled; GoToState
        /// with a name the template lacks changes nothing. Passing true plays any defined
        /// transitions.
        /// </summary>
        private void SetState_IsEnabled()
        {
            if (IsEnabled)
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Disabled", true);
            }
        }

        /// <summary>
        /// Template parts stay null until OnApplyTemplate runs, and stay null for any part the
        /// template lacks.
        /// </summary>
        private ContentPresenter partHeader = null;
        private Grid partHeaderExpanded = null;
        private Border partHeaderExpandedBackground = null;
        private ContentPresenter partBody = null;
        private RotateTransform partRotation = null;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            partHeader = (ContentPresenter)GetTemplateChild(PART_Header);
            partHeaderExpanded = (Grid)GetTemplateChild(PART_HeaderExpanded);
            partHeaderExpandedBackground = (Border)GetTemplateChild(PART_HeaderExpandedBackground);
            partRotation = (RotateTransform)GetTemplateChild(PART_Rotation);

            // Header content is pushed now because its callback may have run before partHeader
            // existed.
            UpdateHeaderContent();
            if (partHeader != null)
            {
                // Both the plain header and the expanded header toggle IsExpanded, so the control
                // can be expanded or collapsed from either one.
                partHeader.MouseLeftButtonDown += Header_MouseLeftButtonUp;
            }
            if (partHeaderExpanded != null)
            {
                partHeaderExpanded.MouseLeftButtonDown += Header_MouseLeftButtonUp;
            }

            // partBody must be resolved before UpdateBodyContent and UpdateIsExpanded, which would
            // otherwise skip the body.
            partBody = (ContentPresenter)GetTemplateChild(PART_Body);
            
            UpdateBodyContent();            
            UpdateIsExpanded();
            UpdateOrientation();
            // Syncs the visual state in case IsEnabled was already false before the template was
            // applied.
            SetState_IsEnabled();
        }
    }
}
