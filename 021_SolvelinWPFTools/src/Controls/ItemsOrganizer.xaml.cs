/*
 * Overlay that lets the user drag an item of an ItemsControl to a new position and reports the
 * move as an item index plus a signed offset. Inicialize finds the first Panel in the items
 * control's visual tree, records each child's rendered height and shows the overlay. The first
 * mouse move of a session fixes which item is dragged and builds a table from pointer positions to
 * offsets; later moves snap the pointer to item boundaries. Releasing the button raises OnMove.
 * Releasing or leaving ends the session, runs the end callback and hides the overlay.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Solvelin.WPFTools.Controls
{
    public partial class ItemsOrganizer : UserControl
    {
        /// <summary>
        /// The callback isn't run for the metadata default, so the pointer keeps its own background
        /// until this property is set. The default brush instance is shared by all controls.
        /// </summary>
        public static readonly DependencyProperty PointerBackgroundProperty =
        DependencyProperty.Register(
            nameof(PointerBackground),
            typeof(Brush),
            typeof(ItemsOrganizer),
            new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Red), callback)
            );

        public Brush PointerBackground
        {
            get { return (Brush)GetValue(PointerBackgroundProperty); }
            set { SetValue(PointerBackgroundProperty, value); }
        }

        static void callback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsOrganizer ctl = (ItemsOrganizer)d;
            ctl.AdornerPointer.Background = (Brush)e.NewValue;
        }

        /// <summary>
        /// Fraction of an item's height the pointer must pass before the snap position moves below
        /// that item; 0.5 switches at the item's middle.
        /// </summary>
        Double _BreakFactor = 0.5;
        public Double BreakFactor
        {
            get
            {
                return _BreakFactor;
            }
            set { _BreakFactor = value; }
        }
        Double[] _ElementDimensions;
        Double _LastPointerPosition = -1;
        Boolean _DragDropMode = false;
        
        public event ItemsOrganizerEventHandler OnMove;
        /// <summary>
        /// Setting this also shows or hides the whole control, so clearing it stops pointer
        /// tracking.
        /// </summary>
        public Boolean DragDropMode
        {
            get { return _DragDropMode; }
            set
            {
                _DragDropMode = value;
                Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        private Dictionary<Double, Int32> DeltaIndex { get; set; }
        private Int32 ItemIndex { get; set; }
        public ItemsOrganizer()
        {
            InitializeComponent();
        }
        public void Inicialize(ItemsControl ItemsControl)
        {
            this.Inicialize(ItemsControl, null);
        }
        /// <summary>
        /// Heights are captured once here, so items resized or added afterwards are not reflected
        /// until the next call. When no Panel is found, the only effect is storing OnEnd.
        /// </summary>
        public void Inicialize(ItemsControl ItemsControl, OnEnd OnEnd)
        {
            Panel Panel = FindPanel(ItemsControl);
            this.OnEndProcedure = OnEnd;
            if (Panel != null)
            {
                GetElementDimensions(Panel);
                EnableDragDrop(true);
            }
        }
        private void EnableDragDrop(Boolean Enable)
        {
            DragDropMode = Enable;
            // Clearing DeltaIndex makes the next mouse move rebuild it and choose the dragged item
            // again.
            DeltaIndex = null;
            if (Enable)
            {
                // Requires Parent to be a FrameworkElement; the pointer is stretched to its width.
                AdornerPointer.Width = ((FrameworkElement)Parent).ActualWidth;
            }
            else
            {
                if (OnEndProcedure != null)
                {
                    OnEndProcedure();
                }
                OnEndProcedure = null;
                AdornerPointer.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        public OnEnd OnEndProcedure { get; set; }

        private void AdornerLayer_MouseMove(object sender, MouseEventArgs e)
        {
            Double Y = e.GetPosition(this).Y;
            if (_DragDropMode)
            {
                if (DeltaIndex == null)
                {
                    EvaluatePositions(Y);
                }
                _LastPointerPosition = FindPointerPosition(Y);
                if (_LastPointerPosition == -1)
                {
                    DragDropMode = false;
                }
                else
                {
                    Canvas.SetTop(AdornerPointer, _LastPointerPosition);
                }
                if (AdornerPointer.Visibility == System.Windows.Visibility.Collapsed)
                {
                    AdornerPointer.Visibility = System.Windows.Visibility.Visible;
                }

            }
        }
        private void AdornerLayer_MouseLeave(object sender, MouseEventArgs e)
        {
            EnableDragDrop(false);
        }
        private void AdornerLayer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (OnMove != null)
            {
                OnMove(this, new ItemsOrganizerEventArgs(ItemIndex, GetCurrentDelta()));
            }
            EnableDragDrop(false);
        }
        /// <summary>
        /// Depth-first search that returns the first Panel it meets, checking each child before
        /// descending into it.
        /// </summary>
        private Panel FindPanel(FrameworkElement FElement)
        {
            for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(FElement); i++)
            {
                FrameworkElement Child =
                    (FrameworkElement)VisualTreeHelper.GetChild(FElement, i);

                if (Child is Panel)
                {
                    return (Panel)Child;
                }
                Child = FindPanel(Child);
                if (Child is Panel)
                {
                    return (Panel)Child;
                }
            }
            return null;
        }
        /// <summary>
        /// Example with heights 20, 20, 20 plus the trailing 0, and Y = 30: the pointer is inside
        /// the second item, so ItemIndex becomes 1. The raw map {0:0, 20:1, 40:1, 60:2} is shifted
        /// by 1 to {0:-1, 20:0, 40:0, 60:1}. Dropping at the top moves the item up one, dropping at
        /// either of its own edges leaves it in place, and dropping at the bottom moves it down
        /// one. If Y is at or past the bottom of the last item, ItemIndex keeps its previous value
        /// and nothing is subtracted.
        /// </summary>
        private void EvaluatePositions(Double Y)
        {
            DeltaIndex = new Dictionary<Double, Int32>();
            Boolean _IsFirst = false;
            Boolean _Delta0Define = true;
            Double Position = 0;
            Int32 Delta0 = 0;
            Int32 Position1 = -1;

            for (Int32 i = 0; i < _ElementDimensions.Length; i++)
            {
                if (_Delta0Define && Y < Position)
                {
                    ItemIndex = (i - 1);
                    Delta0 = Position1;
                    _IsFirst = true;
                    _Delta0Define = false;

                }
                if (_IsFirst)
                {
                    _IsFirst = false;
                }
                else
                {
                    Position1++;
                }
                DeltaIndex[Position] = Position1;
                Position += _ElementDimensions[i];
            }
            Double[] Keys = new Double[DeltaIndex.Count];
            DeltaIndex.Keys.CopyTo(Keys, 0);

            foreach (Double Key in Keys)
            {
                DeltaIndex[Key] = DeltaIndex[Key] - Delta0;
            }
        }
        private void GetElementDimensions(Panel Panel)
        {
            if (Panel.Children.Count > 0)
            {
                Int32 i = 0;
                // The array has one slot more than there are children. The trailing slot stays 0,
                // so EvaluatePositions also maps the boundary after the last item.
                _ElementDimensions = new Double[Panel.Children.Count + 1];
                foreach (Object Item in Panel.Children)
                {
                    _ElementDimensions[i] = ((FrameworkElement)Item).RenderSize.Height;
                    i++;
                }
            }
            else
            {
                _ElementDimensions = new Double[0];
            }
        }
        
        /// <summary>
        /// Returns the boundary the pointer snaps to. With heights 20, 20, 20 and BreakFactor 0.5,
        /// Y = 35 is past the middle of the second item, so the result is 40, that item's bottom
        /// edge. Returns -1 only when no heights were recorded.
        /// </summary>
        private Double FindPointerPosition(Double Y)
        {
            if (_ElementDimensions.Length == 0)
            {
                return -1;
            }
            
            Double Position = 0.0;
            for (Int32 i = 0; i < _ElementDimensions.Length; i++)
            {
                if (Y < Position + (_ElementDimensions[i] * BreakFactor))
                {
                    break;
                }
                Position += _ElementDimensions[i];
            }
            return Position;
        }
        private Int32 GetCurrentDelta()
        {
            Int32 Delta = 0;
            // A position with no entry, for example when the map was never built, gives a delta of
            // 0, meaning no move.
            if (DeltaIndex != null && DeltaIndex.ContainsKey(_LastPointerPosition))
            {
                Delta = DeltaIndex[_LastPointerPosition];
            }
            return Delta;
        }
    }
}
