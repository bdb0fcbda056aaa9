/*
 * Toolbar item that toggles IsSelected on each enabled click and shows SwitchSelected variants of
 * its visual states while selected. The toggle happens before OnClick, so the toolbar reports the
 * new value. Disabling a selected switch raises a status change and then deselects it. A switch
 * raises no selection events of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.Toolbar
{
    public class ToolbarItemSwitch : ToolbarItem
    {
        #region ONBOUND PROPERTY - IsSelected
        /// <summary>
        /// Plain wrapper over the dependency property. Setting it raises no event, only a
        /// visual-state refresh through the callback.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ToolbarItemSwitch), new PropertyMetadata(false, IsSelected_Callback));
        #endregion

        #region Local Property Change
        /// <summary>
        /// Runs only when the value actually changes. A disabled switch keeps its Disabled state.
        /// </summary>
        private static void IsSelected_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolbarItemSwitch Tool = (ToolbarItemSwitch)d;

            if (Tool.IsEnabled)
            {
                Tool.SetState();
            }
        }
        #endregion

        public ToolbarItemSwitch()
        {
            Loaded += new RoutedEventHandler(ToolbarItemSwitch_Loaded);
        }

        /// <summary>
        /// Sets the initial state once, then unsubscribes so later loads don't reapply it.
        /// </summary>
        private void ToolbarItemSwitch_Loaded(object sender, RoutedEventArgs e)
        {            
            SetState();
            this.Loaded -= new RoutedEventHandler(ToolbarItemSwitch_Loaded);
        }

        /// <summary>
        /// The mouse-leave state serves as the resting state: SwitchSelected or Normal.
        /// </summary>
        private void SetState()
        {
            if (IsEnabled)
            {
                SetState_MouseLeave();
            }
            else
            {
                SetState_Disabled();
            }
        }

        /// <summary>
        /// Only a selected switch reports. The report comes before deselecting, so handlers still
        /// see IsSelected true. Example: a selected switch that is disabled raises the Disabled
        /// status, becomes unselected, and SetState then refreshes its look.
        /// </summary>
        protected override void ToolbarItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsSelected)
            {
                NotifyStatusChanged(this, ((bool)e.NewValue) ? ToolbarItemStatus.Enabled : ToolbarItemStatus.Disabled);
                if (!((bool)e.NewValue))
                {
                    IsSelected = false;
                }
            }

            SetState();
        }

        /// <summary>
        /// Toggles first so OnClick handlers read the new value. Example: off becomes on, the state
        /// shows SwitchSelected, then OnClick is raised.
        /// </summary>
        protected override void ToolbarItem_MouseLeftButtonUp()
        {
            if (IsEnabled)
            {
                IsSelected = IsSelected ? false : true;
                SetState_MouseLeave();
                NotifyClick();
            }
            else
            {
                SetState_Disabled();
            }
        }

        protected override void SetState_MouseEnter()
        {
            if (IsSelected)
            {
                VisualStateManager.GoToState(this, "SwitchSelected", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "MouseOver", true);
            }
        }

        protected override void SetState_MouseLeave()
        {
            if (IsSelected)
            {
                VisualStateManager.GoToState(this, "SwitchSelected", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }
        }        

        protected override void SetState_MouseLeftButtonDown()
        {
            if (IsSelected)
            {
                VisualStateManager.GoToState(this, "SwitchSelectedPressed", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Pressed", true);
            }
        }

        protected override void SetState_MouseLeftButtonUp()
        {
            VisualStateManager.GoToState(this, "SwitchSelected", true);            
        }
    }
}
