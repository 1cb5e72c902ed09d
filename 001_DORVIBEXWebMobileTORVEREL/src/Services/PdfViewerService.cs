/*
 * Holds a title, a deferred async PDF byte loader, and a modal flag that defaults to true.
 */
using System;
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class PdfViewerService : IPdfViewerService
    {
        public string Title { get; set; }

        public Func<Task<byte[]>> GetPdf { get; set; }

        public bool UseModal { get; set; } = true;
    }
}
