using Prism;
using Prism.Ioc;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid
{
    /// <summary>
    /// Platform registrations for Prism's container. The head's services are reached through
    /// DependencyService (registered in MainActivity), so the container needs nothing from here.
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
