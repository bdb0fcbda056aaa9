/*
 * Toolbar item that can be selected; the hosting toolbar holds one selected tool as its current
 * tool. Assigning IsSelected raises OnSelectionChanged only when the value really changes, and the
 * toolbar handles that as a selection or deselection. ChangeSelection and direct SetValue calls
 * change the value without that event. While selected, the tool shows Selected variants of its
 * visual states. Disabling a selected tool reports a Disabled status before deselecting itself.
 */
using System.Windows;

namespace Solvelin.Toolbar
{
    public class ToolbarItemTool : ToolbarItem
    {
        #region Event - OnSelectionChanged
        /// <summary>
        /// Raised from NotifySelectionChanged with the new value.
        /// </summary>
        private ToolBarItemEventHandler<ToolbarItemSelectionEventArgs> OnSelectionChangedEvent1;

        public event ToolBarItemEventHandler<ToolbarItemSelectionEventArgs> OnSelectionChanged
        {
            add { OnSelectionChangedEvent1 += value; }
            remove { OnSelectionChangedEvent1 -= value; }
        }
        #endregion

        #region ONBOUND PROPERTY - IsSelected
        /// <summary>
        /// The old value is captured before SetValue so NotifySelectionChanged can detect a real
        /// change. Example: false to true raises the event with true; true to true raises nothing.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set
            {
                IsSelectedOldValue = IsSelected;
                SetValue(IsSelectedProperty, value);
                NotifySelectionChanged();
            }
        }
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ToolbarItemTool), new PropertyMetadata(false, IsSelected_Callback)); 
        #endregion

        #region Local Property Change
        /// <summary>
        /// The callback also writes this from e.OldValue. When the value doesn't change, the
        /// callback doesn't run and the setter's captured value remains, so the comparison finds
        /// them equal.
        /// </summary>
        private bool IsSelectedOldValue;
        private static void IsSelected_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolbarItemTool Tool = (ToolbarItemTool)d; 
            Tool.IsSelectedOldValue = (bool)e.OldValue;

            if (Tool.IsEnabled)
            {
                Tool.SetState();
            }
        } 
        #endregion

        #region Notify
        /// <summary>
        /// Compares against the value before the last assignment. With no subscriber nothing is
        /// raised.
        /// </summary>
        private void NotifySelectionChanged()
        {            
            if (IsSelected != IsSelectedOldValue)
            {
                if (OnSelectionChangedEvent1 != null)
                {
                    OnSelectionChangedEvent1(this, new ToolbarItemSelectionEventArgs(IsSelected));
                }                
            }            
        }
        #endregion

        /// <summary>
        /// Used by the toolbar when it selects this tool itself, so the tool does not report that
        /// change back to it.
        /// </summary>
        internal void ChangeSelection(bool Selected)
        {
            SetValue(IsSelectedProperty, Selected);
        }

        #region State management
        /// <summary>
        /// Resting state: Selected or Normal when enabled, Disabled otherwise.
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
        /// If this tool is the toolbar's current tool, the toolbar clears and deselects it while
        /// handling the report. The assignment below then finds no change and raises nothing.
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

        protected override void SetState_MouseEnter()
        {
            if (IsSelected)
            {
                VisualStateManager.GoToState(this, "Selected", true);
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
                VisualStateManager.GoToState(this, "Selected", true);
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
                VisualStateManager.GoToState(this, "SelectedPressed", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Pressed", true);
            }
        }

        /// <summary>
        /// Shown on release, just before OnClick lets the toolbar select the tool.
        /// </summary>
        protected override void SetState_MouseLeftButtonUp()
        {           
            VisualStateManager.GoToState(this, "Selected", true);
        }
        #endregion
        
    }
}
