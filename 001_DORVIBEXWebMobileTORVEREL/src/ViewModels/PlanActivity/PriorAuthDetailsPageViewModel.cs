/*
 * Read-only details page for a single prior authorization passed under the "PriorAuth" navigation
 * parameter. Initialize clears ShowBorder on the last detail entry before exposing the object. A
 * missing parameter, or one of another type, leaves PriorAuth null because of the as-cast.
 */
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using System.Linq;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class PriorAuthDetailsPageViewModel : ViewModelBase
    {
        public PriorAuthDetailsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService) : 
            base(navigationService, dialogService, appStateService)
        {
            Title = "Prior Authorization Details";
        }

        private PriorAuth _priorAuth;
        public PriorAuth PriorAuth
        {
            get => _priorAuth;
            set => SetProperty(ref _priorAuth, value);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            var priorAuth = parameters["PriorAuth"] as PriorAuth;

            if (priorAuth != null)
            {

                // The Any() guard keeps Last() from throwing when Details is empty.
                if (priorAuth.Details.Any())
                {
                    priorAuth.Details.Last().ShowBorder = false;
                }

                PriorAuth = priorAuth;
            }
        }
    }
}
