/*
 * Base class for toolbar entries: content controls whose template supplies a Button named
 * PART_ContentPresenter. After the template is applied, that button's mouse, click and enabled
 * events drive the item's visual states, and a click while enabled raises OnClick. Setting
 * ImgSource makes the item show a uniformly stretched Image as its content. Tool and switch items
 * override the state methods and the click and enabled handlers to add selection. The toolbar
 * listens to OnClick and OnItemStatusChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Solvelin.Toolbar
{
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "SelectedPressed", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "SwitchSelected", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "SwitchSelectedPressed", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Selected", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
    public abstract class ToolbarItem : ContentControl
    {
        #region Event - OnItemStatusChanged
        /// <summary>
        /// Raised through NotifyStatusChanged, which tool and switch items call when a selected
        /// item's enabled state changes.
        /// </summary>
        private ToolBarItemEventHandler<ToolbarItemStatusEventArgs> OnItemStatusChangedEvent1;

        public event ToolBarItemEventHandler<ToolbarItemStatusEventArgs> OnItemStatusChanged
        {
            add { OnItemStatusChangedEvent1 += value; }
            remove { OnItemStatusChangedEvent1 -= value; }
        }
        #endregion

        #region Event - OnClick
        private ToolBarItemEventHandler OnClickEvent1;

        public event ToolBarItemEventHandler OnClick
        {
            add { OnClickEvent1 += value; }
            remove { OnClickEvent1 -= value; }
        }
        #endregion

        #region ONBOUND PROPERTY - Image source
        /// <summary>
        /// A dependency property, so it can be bound. Every change rebuilds the content through
        /// UpdateImage.
        /// </summary>
        public ImageSource ImgSource
        {
            get { return (ImageSource)this.GetValue(ImgSourceProperty); }
            set { this.SetValue(ImgSourceProperty, value); }
        }
        public static readonly DependencyProperty ImgSourceProperty =
            DependencyProperty.Register("ImgSource", typeof(ImageSource), typeof(ToolbarItem), new PropertyMetadata(null, OnImgSourceChanged));
        #endregion

        #region Local Event Change
        /// <summary>
        /// Static change callback that forwards to the instance whose value changed.
        /// </summary>
        private static void OnImgSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolbarItem MyToolbarItem = (ToolbarItem)d;
            MyToolbarItem.UpdateImage();
        }
        #endregion

        #region ONBOUND PROPERTY - Command
        /// <summary>
        /// Command and its parameter are stored as dependency properties so they can be bound.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ToolbarItem), new PropertyMetadata(null));
        #endregion

        #region ONBOUND PROPERTY - Command parameter
        public string CommandParameter
        {
            get { return (string)this.GetValue(CommandParameterProperty); }
            set { this.SetValue(CommandParameterProperty, value); }
        }
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(string), typeof(ToolbarItem), new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// Buttons, tools and switches don't set their own key, so they share this default style.
        /// </summary>
        public ToolbarItem()
        {
            DefaultStyleKey = typeof(ToolbarItem);
        }
        #region Actions
        /// <summary>
        /// Hover states apply only while enabled, so a disabled item keeps its Disabled state.
        /// </summary>
        protected void ToolbarItem_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsEnabled)
            {
                SetState_MouseEnter();
            }
        }

        protected virtual void ToolbarItem_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsEnabled)
            {
                SetState_MouseLeave();
            }
        }

        /// <summary>
        /// Runs on the template button's Click. It sets the released state and then raises OnClick.
        /// When disabled it reasserts Disabled and raises nothing.
        /// </summary>
        protected virtual void ToolbarItem_MouseLeftButtonUp()
        {
            if (IsEnabled)
            {
                SetState_MouseLeftButtonUp();
                NotifyClick();
            }
            else
            {
                SetState_Disabled();
            }
        }

        private void ToolbarItem_Click(object sender, RoutedEventArgs e)
        {
            ToolbarItem_MouseLeftButtonUp();
        } 
        #endregion

        #region Event Manager
        /// <summary>
        /// The sender is this item. With no subscriber nothing happens.
        /// </summary>
        protected void NotifyClick()
        {
            if (OnClickEvent1 != null)
            {
                OnClickEvent1(this, new ToolbarItemEventArgs());
            }
        }

        /// <summary>
        /// The item is passed explicitly and becomes the handler's sender.
        /// </summary>
        internal void NotifyStatusChanged(ToolbarItem ToolbarItem, ToolbarItemStatus Status)
        {
            if (OnItemStatusChangedEvent1 != null)
            {
                OnItemStatusChangedEvent1(ToolbarItem, new ToolbarItemStatusEventArgs(Status));
            }
        } 
        #endregion

        #region Functions
        /// <summary>
        /// The Image that UpdateImage last put into Content. It lets UpdateImage tell its own image
        /// apart from content set elsewhere.
        /// </summary>
        private Image _ImgContent;

        /// <summary>
        /// Example: when ImgSource is set, Content becomes a new Image of that source. When
        /// ImgSource is cleared while Content is still that Image, Content becomes null. If other
        /// content replaced it meanwhile, that content is kept.
        /// </summary>
        private void UpdateImage()
        {
            if (ImgSource != null)
            {
                Image MyImage = new Image();
                MyImage.Source = ImgSource;
                MyImage.Stretch = Stretch.Uniform;
                MyImage.StretchDirection = StretchDirection.Both;

                Content = MyImage;
                _ImgContent = MyImage;
            }
            else if (_ImgContent != null && Content == _ImgContent)
            {
                Content = null;
                _ImgContent = null;
            }
        } 
        #endregion

        #region State management
        /// <summary>
        /// Handler for the template button's IsEnabledChanged. Tool and switch items override it to
        /// report status and drop selection on disable.
        /// </summary>
        protected virtual void ToolbarItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetState_IsEnabled();
        }

        /// <summary>
        /// The state methods are virtual so tool and switch items can pick selected variants of
        /// each state.
        /// </summary>
        protected virtual void SetState_MouseEnter()
        {
            VisualStateManager.GoToState(this, "MouseOver", true);
        }

        protected virtual void SetState_MouseLeave()
        {
            VisualStateManager.GoToState(this, "Normal", true);
        }

        protected virtual void SetState_MouseLeftButtonDown()
        {
            VisualStateManager.GoToState(this, "Pressed", true);
        }

        protected virtual void SetState_MouseLeftButtonUp()
        {
            VisualStateManager.GoToState(this, "MouseOver", true);
        }

        protected void SetState_Disabled()
        {
            VisualStateManager.GoToState(this, "Disabled", true);
        }

        /// <summary>
        /// Resting state for enabled or disabled, applied after the template and on enabled
        /// changes.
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
        #endregion

        /// <summary>
        /// Template part wired in OnApplyTemplate. It is null when the template has no Button with
        /// that name.
        /// </summary>
        private Button _Button;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Without this part the item gets no mouse, click or enabled handling. It still gets
            // its initial visual state and image.
            _Button = this.GetTemplateChild("PART_ContentPresenter") as Button;
            if (_Button != null)
            {
                _Button.MouseEnter += new MouseEventHandler(ToolbarItem_MouseEnter);
                _Button.MouseLeave += new MouseEventHandler(ToolbarItem_MouseLeave);
                _Button.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ToolbarItem_IsEnabledChanged);
                _Button.Click += new RoutedEventHandler(ToolbarItem_Click);
            }

            SetState_IsEnabled();

            // Refreshes the image content, which an earlier ImgSource change may already have set.
            UpdateImage();
        }
    }
}
