/*
 * IsValid is get-only, so through this interface only Validate can change the validation state.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Validations
{
    public interface IValidatableObject
    {
        bool IsValid { get; }

        void Validate();
    }
}
