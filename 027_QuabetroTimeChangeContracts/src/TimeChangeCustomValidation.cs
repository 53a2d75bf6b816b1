/*
 * Accepts a change amount only if it is nonzero, a multiple of 0.5 and within -24 to 24; otherwise
 * it returns a failed validation result with a fixed message string.
 */
using System.ComponentModel.DataAnnotations;

namespace Quabetro.TimeChange.Contracts
{
    public class TimeChangeCustomValidation
    {
        public static ValidationResult ValidateRange(double changeAmount)
        {
            return IsChangeAmountValid(changeAmount) 
                ? ValidationResult.Success 
                : new ValidationResult("Quabetro.TimeChange.TimeChangeViewModel.CustomValidation.ValidateRange.Key");
        }

        public static bool IsChangeAmountValid(double changeAmount)
        {
            // For example, 1.5 passes, while 0.25 fails because 0.25 % .5 is 0.25.
            return changeAmount >= -24 && changeAmount <= 24 && changeAmount != 0 && changeAmount % .5 == 0;
        }
    }
}
