namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    /// <summary>
    /// One allergy from the member's health record; only the name is shown.
    /// </summary>
    public class Allergen
    {
        public string Name { get; set; }
    }
}
