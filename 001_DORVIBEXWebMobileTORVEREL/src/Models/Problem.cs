/*
 * Holds one health problem entry: description, status and goal, timestamps, category and diagnosis
 * codes, and the people who identified, managed or resolved it.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class Problem
    {
        /// <summary>
        /// Identifiers here are long, unlike the int keys used by some other models.
        /// </summary>
        public long ProblemId { get; set; }
        public string ProblemDescription { get; set; }
        public string ProblemStatus { get; set; }
        public string Goal { get; set; }
        public string ReasonForCreateType { get; set; }
        public DateTime PerformedDTTM { get; set; }
        public DateTime RecordedDTTM { get; set; }
        public DateTime LastUpdateDTTM { get; set; }
        public long ProblemHeaderId { get; set; }
        public long CurrentProblemId { get; set; }
        public long ProblemNameId { get; set; }
        public string ProblemName { get; set; }
        public long ProblemCategoryId { get; set; }
        public string ProblemCategory { get; set; }
        public string IcD9Code { get; set; }
        public string IcD10Code { get; set; }
        public string WhoDidIt { get; set; }
        public long WhoDidItID { get; set; }
        public string IdentifiedBy { get; set; }
        public long IdentifiedByID { get; set; }
        public string ManagedBy { get; set; }
        public long ManagedByID { get; set; }
        public string ResolvedBy { get; set; }
        public long ResolvedByID { get; set; }
        public long NoteActivityID { get; set; }
        public long ProblemIncludeFlags { get; set; }
        public long PatientId { get; set; }
        public string Mrn { get; set; }
        public string Name { get; set; }
        public bool HasAnnotation { get; set; }
        /// <summary>
        /// Typed as object, so any JSON value can land here without conversion.
        /// </summary>
        public object AnnotationId { get; set; }
        /// <summary>
        /// Only this date is nullable; the three DTTM timestamps read as DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime? LastAssessedDate { get; set; }

        /// <summary>
        /// Shows only the recorded date, in the current culture's short date format, and drops the
        /// time.
        /// </summary>
        public string RecorderedDttmDisplayField => RecordedDTTM.ToShortDateString();
    }
}
