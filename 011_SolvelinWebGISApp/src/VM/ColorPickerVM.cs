/*
 * The colour picker the kernel's editors ask for a colour: Activate shows it (the module opens its
 * panel on Activated), a picked colour becomes CurrentColor and goes to ColorSelectionCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Colors;
using Solvelin.WPFTools.Commands;

namespace Solvelin.WebGIS.App.VM
{
    public class ColorPickerVM : ViewModelBase, IColorPicker
    {
        /// <summary>
        /// Red until the first pick.
        /// </summary>
        private Color _CurrentColor = DefaultColors.Color(ColorName.Red);
        public Color CurrentColor
        {
            get { return _CurrentColor; }
            set
            {
                _CurrentColor = value;
                NotifyPropertyChanged("CurrentColor");
            }
        }

        public Action<Color> ColorSelectionCallback { get; set; }

        public event EventHandler Activated;
        public event EventHandler Deactivated;

        public IList<Color> Palette { get; private set; }

        public ICommand SelectColorCommand { get; set; }

        public ColorPickerVM()
        {
            // Holds one entry per ColorName value; Distinct drops names that map to a colour
            // already listed and keeps first-seen order.
            Palette = Enum.GetValues(typeof(ColorName)).Cast<ColorName>().Select(x => DefaultColors.Color(x)).Distinct().ToList();
            // The command runs only for a Color parameter, so the cast in SelectColor cannot fail
            // through it.
            SelectColorCommand = new GeneralCommand(SelectColor, x => x is Color);
        }

        public void Activate()
        {
            // Activate only raises Activated; the caller must set ColorSelectionCallback itself.
            if (Activated != null) Activated(this, EventArgs.Empty);
        }

        public void Deactivate()
        {
            // The callback is dropped before Deactivated fires, so a later pick no longer reaches
            // the caller that asked for the colour.
            ColorSelectionCallback = null;
            if (Deactivated != null) Deactivated(this, EventArgs.Empty);
        }

        private void SelectColor(object cColor)
        {
            CurrentColor = (Color)cColor;
            // CurrentColor is set first, so its change notification goes out before the callback
            // sees the colour.
            if (ColorSelectionCallback != null) ColorSelectionCallback(CurrentColor);
        }
    }
}
