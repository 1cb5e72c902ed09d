/*
 * Lists the subscriber's invoices from the last two years, ordered by outstanding balance, and
 * opens a chosen invoice's PDF in a modal viewer page. The load runs from the constructor through
 * ExecuteGetInvoicesCommand, which calls GetInvoices once access is verified. Viewing a PDF stores
 * the chosen invoice in _selectedInvoice and gives the PDF viewer service a callback,
 * GetInvoicePdf, which reads that field when the viewer asks for the file, so the field must be
 * set before navigation.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class InvoicesPageViewModel : ViewModelBase
    {
        IFacetsDataService _facetsDataService;
        IPdfViewerService _pdfService;
        /// <summary>
        /// Read by GetInvoicePdf when the viewer calls back; holds the last invoice passed to
        /// ExecuteViewInvoicePdfCommand.
        /// </summary>
        Invoice _selectedInvoice;

        public InvoicesPageViewModel(
            INavigationService navigationService, 
            IPageDialogService dialogService, 
            IAppStateService appStateService, 
            IFacetsDataService facetsDataService,
            IPdfViewerService pdfViewerService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Invoices";

            _facetsDataService = facetsDataService;
            _pdfService = pdfViewerService;
            Invoices = new ObservableCollection<Invoice>();

            GetInvoicesCommand = new DelegateCommand(ExecuteGetInvoicesCommand);
            ViewInvoicePdfCommand = new DelegateCommand<Invoice>(ExecuteViewInvoicePdfCommand);

            // Starts the load without awaiting it; there is no reload on member change here.
            ExecuteGetInvoicesCommand();
        }

        public ObservableCollection<Invoice> Invoices { get; set; }
        public DelegateCommand GetInvoicesCommand { get; }
        public DelegateCommand<Invoice> ViewInvoicePdfCommand { get; }

        async void ExecuteGetInvoicesCommand()
        {
            try
            {
                IsBusy = true;
                IsDoneLoading = false;

                await CheckConnectivityAsync();

                // The empty check below sits outside this if, so a failed access check leaves the
                // list empty and leads to the alert and the navigation back.
                if (await VerifyAccessToDependentInfoAsync())
                {
                    await GetInvoices();
                }

                // Also reached after GetInvoices has handled its own exception; in that case the
                // list is usually still empty, so the user also sees this alert and goes back.
                if (Invoices.Count == 0)
                {
                    await DialogService.DisplayAlertAsync("No Invoices", "No Invoices found at this time.", "OK");
                    await NavigationService.GoBackAsync();
                }

                IsDoneLoading = true;
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task GetInvoices()
        {
            try
            {
                Invoices.Clear();

                // The range runs from two years before now to now, in local time; the group,
                // subgroup and subscriber IDs come from the selected member.
                var invoices = await _facetsDataService.GetInvoicesAsync(new InvoiceCriteria
                {
                    FromDate = DateTime.Now.AddYears(-2),
                    GroupId = AppStateService.SelectedMember.GroupId,
                    SubgroupId = AppStateService.SelectedMember.SubgroupId,
                    SubscriberId = AppStateService.SelectedMember.SubscriberId,
                    ToDate = DateTime.Now
                });

                // Largest unpaid balance first, ties broken by latest due date: billed 100 with
                // 100 received (balance 0) comes after billed 80 with 30 received (balance 50).
                foreach (var invoice in invoices.OrderByDescending(x => x.TotalBilledAmount - x.TotalReceivedAmount).ThenByDescending(x => x.DueDate))
                {
                    Invoices.Add(invoice);
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
        }

        async void ExecuteViewInvoicePdfCommand(Invoice invoice)
        {
            try
            {
                // Must be set before the viewer can call GetInvoicePdf, because the callback reads
                // this field rather than taking a parameter.
                _selectedInvoice = invoice;
                _pdfService.Title = "Invoice";
                // A method group is assigned rather than data, so the PDF is fetched only when the
                // viewer invokes it.
                _pdfService.GetPdf = GetInvoicePdf;
                _pdfService.UseModal = true;

                Navigate("NavigationPage/PdfViewerPage", useModal: true);
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
        }

        async Task<byte[]> GetInvoicePdf()
        {
            try
            {
                // Uses whichever invoice was stored last, so opening another invoice changes what
                // a later call fetches.
                return await _facetsDataService.GetInvoicePdf(_selectedInvoice.InvoiceNumber);
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
                // After the exception is handled, the viewer receives null instead of PDF bytes.
                return null;
            }
        }
    }
}
