/*
 * A survey and its questions. Each question records a selected option ID or a free-text response.
 */
using System.Collections.Generic;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class SurveyDetails
    {
        /// <summary>
        /// IDs are nullable ints, so an absent ID stays null rather than zero.
        /// </summary>
        public int? SurveyId { get; set; }
        public List<SurveyQuestion> Questions { get; set; }
    }

    public class SurveyQuestion
    {
        public int? QuestionId { get; set; }
        public string QuestionText { get; set; }
        public int? SelectedOptionId { get; set; }
        public bool TextAnswer { get; set; }
        public string TextResponse { get; set; }
        public List<Option> Options { get; set; }
    }
}
