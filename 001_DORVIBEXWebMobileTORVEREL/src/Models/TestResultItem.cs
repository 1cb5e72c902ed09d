/*
 * One line of a test result: test name, value, reference range, abnormal flag, status and
 * annotation, plus who it was for and who performed it.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class TestResultItem
    {
        public long ItemId { get; set; }
        public long ResultId { get; set; }
        public string TestName { get; set; }
        public string Result { get; set; }
        /// <summary>
        /// Typed as object, so the comment may arrive as any JSON shape.
        /// </summary>
        public object ItemPerformingComment { get; set; }
        public string ReferenceRange { get; set; }
        public string AbnormalFlagType { get; set; }
        public bool HasAnnotation { get; set; }
        public string Status { get; set; }
        public string AccessionNumber { get; set; }
        public int WhoForID { get; set; }
        public string WhoFor { get; set; }
        public int WhoDidItID { get; set; }
        public string WhoForDidIt { get; set; }
        public int DisplayOrder { get; set; }
        public string Annotation { get; set; }
    }
}
