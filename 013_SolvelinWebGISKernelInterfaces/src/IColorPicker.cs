using System;
using System.Windows;
using System.Windows.Media;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje architekturę dla controlki wyboru koloru.
    /// </summary>
    public interface IColorPicker
    {
        /// <summary>
        /// Określa aktualnie wybrany kolor.
        /// </summary>
        Color CurrentColor { get; set; }

        /// <summary>
        /// Metoda wywoływana w sytuacjach gdy controlka ma być aktywowana do pracy.
        /// </summary>
        void Activate();

        /// <summary>
        /// Metoda wywoływana w sytuacjach gdy controlka ma być zdezaktywowana.
        /// </summary>
        void Deactivate();

        /// <summary>
        /// Określa callback wywoływany w sytuacjach gdy w controlce został ostatecznie wybrany jakiś kolor.
        /// </summary>
        Action<Color> ColorSelectionCallback { get; set; }

        /// <summary>
        /// Sygnalizuje aktywację controlki.
        /// </summary>
        event EventHandler Activated;

        /// <summary>
        /// Sygnalizuje deaktywację controlki.
        /// </summary>
        event EventHandler Deactivated;
    }
}
