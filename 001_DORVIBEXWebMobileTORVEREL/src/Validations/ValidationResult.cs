using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVIBEX.Web.Mobile.TORVEREL.Validations
{
    // Custom ValidationResult to use Tuple for
    // ErrorDisplay because ValidationResult was keeping 
    // the ErrorSummary messed to one message no matter what was put in it's place.
    public class ValidationResult
    {
        /// <summary>
        /// Success is never assigned, so it is null.
        /// </summary>
        public static readonly ValidationResult Success;
        public ValidationResult(string errorSummary, IEnumerable<Tuple<string, string>> errors)
        {
            ErrorSummary = errorSummary;
            // A null errors argument becomes an empty list, so ErrorMessage gives an empty string.
            Errors = errors ?? Array.Empty<Tuple<string, string>>();
        }

        public IEnumerable<Tuple<string, string>> Errors { get; }

        public string ErrorMessage
        {
            // Only the second item of each tuple goes into the message, one per line.
            get => string.Join(Environment.NewLine, Errors.Select(c => c.Item2)) ?? string.Empty;
        }

        public string ErrorSummary { get; }


        public override string ToString() => this.ErrorMessage ?? base.ToString();

        /// <summary>
        /// A null ErrorSummary throws here.
        /// </summary>
        public override int GetHashCode() => this.ErrorSummary.GetHashCode();

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Equal when the other is a result with the same summary and the same errors.
            return obj is ValidationResult other && other.ErrorSummary == this.ErrorSummary && other.Errors.SequenceEqual(this.Errors);
        }
    }
}
