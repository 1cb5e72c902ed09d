/*
 * Fetches a patient's health record data by building relative query URLs and passing them to a
 * shared ExtendedHttpClient, whose GetAsync returns the response as the requested type. The data
 * covers medications, vitals, allergens, immunizations, test results, problems, result details and
 * scanned documents. Vitals are the only data reshaped locally: each group is flattened into one
 * model per item and sorted newest first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class HealthRecordService : IHealthRecordService
    {
        private readonly ExtendedHttpClient _httpService;

        public HealthRecordService(ExtendedHttpClient httpService)
        {
            _httpService = httpService;
        }

        public async Task<IEnumerable<Medication>> GetMedicationsAsync(string mrn)
        {
            // Inactive medications are left out by the fixed includeInactive=false parameter.
            return await _httpService.GetAsync<IEnumerable<Medication>>("touchworks/api/v1/Medications/GetPatientMedications?mrn=" + mrn + "&includeInactive=false");
        }

        public async Task<IEnumerable<VitalModel>> GetVitalsAsync(string mrn, int numberOfVitals)
        {
            var query = $"touchworks/api/v1/Vitals/GetPatientVitals?mrn={mrn}&numberOfVitals={numberOfVitals}";
            // The server's response is read as grouped Vital records, which Convert then flattens
            // into VitalModel entries.
            var response = await _httpService.GetAsync<IEnumerable<Vital>>(query);
            return Convert(response);
        }

        public async Task<IEnumerable<Allergen>> GetAllergensAsync(string mrn)
        {
            return await _httpService.GetAsync<IEnumerable<Allergen>>("touchworks/api/v1/allergens?mrn=" + mrn);
        }
        public async Task<IEnumerable<Immunization>> GetImmunizationsAsync(string mrn)
        {
            return await _httpService.GetAsync<IEnumerable<Immunization>>("touchworks/api/v1/immunizations?mrn=" + mrn);
        }

        public async Task<IEnumerable<TestResult>> GetTestResultsAsync(string mrn, int daysToReutrn)
        {
            // The integer is sent as numberOfDaysToReturn, so it limits results by days, not by
            // count.
            var query = $"touchworks/api/v1/results?mrn={mrn}&numberOfDaysToReturn={daysToReutrn}";
            return await _httpService.GetAsync<IEnumerable<TestResult>>(query);
        }

        public async Task<IEnumerable<Problem>> GetProblemsAsync(string mrn)
        {
            return await _httpService.GetAsync<IEnumerable<Problem>>("touchworks/api/v1/Problems/GetPatientActiveProblems?mrn=" + mrn);
        }

        public async Task<IEnumerable<TestResultDetail>> GetTestResultDetailsAsync(string id)
        {
            // The id is sent as the activityHeaderId query parameter.
            return await _httpService.GetAsync<IEnumerable<TestResultDetail>>("touchworks/api/v1/Results/GetResultItems?activityHeaderId=" + id);
        }
        public async Task<FileModel> GetScannedDocumentAsync(string accessionNumber)
        {
            return await _httpService.GetAsync<FileModel>("touchworks/api/v1/Documents/GetScannedDocumentContent1?accessionNumber=" + accessionNumber);
        }

        /// <summary>
        /// Each item of a Vital becomes its own VitalModel and takes that Vital's DatePerformed.
        /// For example, two Vitals holding three and two items yield five models.
        /// </summary>
        internal static List<VitalModel> Convert(IEnumerable<Vital> vitals)
        {
            var vitalsModel = new List<VitalModel>();

            foreach (var vital in vitals)
                foreach (var item in vital.Items)
                {
                    var vitalModel = new VitalModel
                    {
                        DatePerformed = vital.DatePerformed,
                        Id = item.Id,
                        Name = item.Name,
                        Value = item.Value
                    };

                    vitalsModel.Add(vitalModel);
                }

            // Sorts newest first. OrderByDescending is a stable sort, so items that share a date
            // keep their input order.
            return vitalsModel.OrderByDescending(o => o.DatePerformed).ToList();
        }
    }
}
