using Solvelin.WebGIS.Kernel.General;

namespace Solvelin.WebGIS.Kernel.UserInteraction
{
    /// <summary>
    /// Komunikace jádra s uživatelem; jeho správce zpráv je ten, který jádro používá.
    /// </summary>
    public class UserInteractionManager
    {
        public CustomMessageManager CustomMessageManager { get; private set; }

        public UserInteractionManager()
        {
            CustomMessageManager = new CustomMessageManager();
            StaticMembers.CustomMessageManager = CustomMessageManager;
        }
    }
}
