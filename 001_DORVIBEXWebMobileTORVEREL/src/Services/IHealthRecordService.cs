/*
 * Fetches health record data keyed by an mrn string: medications, vitals, allergens,
 * immunizations, test results, problems and scanned documents.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IHealthRecordService
    {
        Task<IEnumerable<Medication>> GetMedicationsAsync(string mrn);

        /// <summary>
        /// numberOfVitals limits how many vitals are requested.
        /// </summary>
        Task<IEnumerable<VitalModel>> GetVitalsAsync(string mrn, int numberOfVitals);

        Task<IEnumerable<Allergen>> GetAllergensAsync(string mrn);

        Task<IEnumerable<Immunization>> GetImmunizationsAsync(string mrn);

        Task<IEnumerable<TestResult>> GetTestResultsAsync(string mrn, int daysToReutrn);

        /// <summary>
        /// Takes an id rather than an mrn, so the caller must already have a result identifier.
        /// </summary>
        Task<IEnumerable<TestResultDetail>> GetTestResultDetailsAsync(string id);

        Task<IEnumerable<Problem>> GetProblemsAsync(string mrn);

        /// <summary>
        /// Takes an accession number and returns the document as FileModel.
        /// </summary>
        Task<FileModel> GetScannedDocumentAsync(string accessionNumber);
    }
}
