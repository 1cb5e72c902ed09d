/*
 * Carries what a PDF viewer needs: a title, a modal flag and a delegate. The bytes are fetched
 * only when GetPdf is invoked, not when it is assigned.
 */
using System;
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IPdfViewerService
    {
        string Title { get; set; }
     
        Func<Task<byte[]>> GetPdf { get; set; }
  
      bool UseModal { get; set; }
    }
}
