using System.Windows;
using Solvelin.FloatPanel;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje architekturę pojedynczego interfejsu dostarczającego wszystkie niezbędne metody służące do aktywacji danego
    /// komponentu.
    /// </summary>
    public interface IContentActivator
    {
        /// <summary>
        /// Aktywuje wyznaczony komponent UI.
        /// </summary>
        /// <param name="cUIElement">
        /// Element UI, który ma być aktywowany.
        /// </param>
        void Activate(FrameworkElement cUIElement);

        /// <summary>
        /// Prezentuje dany element UI jako panel pływający.
        /// </summary>
        /// <param name="cUIElement">
        /// Element do wyświetlenia.
        /// </param>
        /// <param name="cIsTemp">
        /// Określa, czy dany panel ma być wyświetlony jako tymczasowy.
        /// </param>
        /// <param name="cTitle">
        /// Tytuł aktywowanego panelu.
        /// </param>
        /// <param name="cID">
        /// Id aktywowanego panelu.
        /// </param>
        FloatingPanel ActivateAsPanel(FrameworkElement cUIElement, string cTitle, string cID, bool cIsTemp);
        
        /// <summary>
        /// Prezentuje dany element UI jako panel pływający w trybie modalnym.
        /// </summary>
        /// <param name="cUIElement">
        /// Definiuje, jaki element UI ma zostać wyświetlony.
        /// </param>
        /// <param name="cTitle">
        /// Określa, jaki tytuł ma zostać zastosowany dla danego okna
        /// </param>
        FloatingPanel ActivateAsModalPanel(FrameworkElement cUIElement, string cTitle);
    }
}
