/*
 * Holds the measuring units the UI offers and forwards the chosen ones to the static
 * MeasureResultFactory properties, so every instance reads and writes the same setting. Each real
 * change raises both a property notification and UnitsChaged, and MeasureManager uses UnitsChaged
 * to reformat its last result.
 */
using System;
using Solvelin.WPFTools;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// Jednotky, ve kterých se vypisují délky a plochy; změnu hlásí UnitsChaged.
    /// </summary>
    public class MeasureSettingsManager : ViewModelBase
    {
        public event EventHandler UnitsChaged;

        public MeasureUnits[] LengthUnitList { get; private set; }
        public MeasureUnits[] AreaUnitList { get; private set; }

        public MeasureSettingsManager()
        {
            // These arrays are the choices the view offers; the first entries, Meter and SqMeter,
            // match the factory's starting units.
            LengthUnitList = new[] { MeasureUnits.Meter, MeasureUnits.Kilometer, MeasureUnits.Feet, MeasureUnits.Mile };
            AreaUnitList = new[] { MeasureUnits.SqMeter, MeasureUnits.Hectar, MeasureUnits.SqKilometer, MeasureUnits.SqFeet, MeasureUnits.Acre, MeasureUnits.SqMile };
        }

        public MeasureUnits LengthUnits
        {
            get { return MeasureResultFactory.LengthUnits; }
            set
            {
                // Setting the unit already in force does nothing, so handlers are not called and
                // no text is reformatted for a repeated selection.
                if (value != MeasureResultFactory.LengthUnits)
                {
                    MeasureResultFactory.LengthUnits = value;
                    NotifyPropertyChanged(() => LengthUnits);
                    UnitsChaged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public MeasureUnits AreaUnits
        {
            get { return MeasureResultFactory.AreaUnits; }
            set
            {
                if (value != MeasureResultFactory.AreaUnits)
                {
                    // The factory is written before the event is raised, so UnitsChaged handlers
                    // that reformat already see the new area unit.
                    MeasureResultFactory.AreaUnits = value;
                    NotifyPropertyChanged(() => AreaUnits);
                    UnitsChaged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
