/*
 * Sorts left-button presses on the hosted content into double clicks, when under 200 ms after the
 * previous press, and drag-enable signals otherwise; the time of the last press is the only state,
 * and every press overwrites it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.Interfaces;

namespace Solvelin.WebGIS.Kernel.MapResources.UC
{
    public partial class MapResourceControl : UserControl
    {
        #region private variables

        /// <summary>
        /// Defaults to DateTime.MinValue, so the first press always takes the drag branch.
        /// </summary>
        private DateTime _LastClick;

        #endregion private variables

        public event EventHandler OnEnableDragDrop;

        public event EventHandler OnDoubleClick;

        public MapResourceControl()
        {
            InitializeComponent();
        }

        private void ContentControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Double lMilliSecs = 0;
            DateTime lNow = DateTime.Now;

            //Test for double click is DateTime difference in millisecs.
            //Usual DoubleClick is set to 200 millisecs
            lMilliSecs = (lNow - _LastClick).TotalMilliseconds;
            _LastClick = lNow;
            // Each press resets the reference time, so presses at 0, 150 and 300 ms raise drag,
            // double, double; a zero or negative gap also takes the drag branch.
            if ((lMilliSecs > 0) && (lMilliSecs < 200))
            {
                //Fire new Event OnDoubleClick
                if (OnDoubleClick != null)
                {
                    OnDoubleClick(this, null);
                }
            }
            else
            {
                if (OnEnableDragDrop != null)
                {
                    OnEnableDragDrop(this, null);
                }
            }
        }
    }
}
