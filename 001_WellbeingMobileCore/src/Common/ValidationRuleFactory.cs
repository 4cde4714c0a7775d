/*
 * Collects reusable string validation rules as expression trees, each returning true when a value
 * is acceptable; the email, password and appliance ID rules defer to ValidateInputFields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Common
{
    [ExcludeFromCodeCoverage]
    public static class ValidationRuleFactory
    {
        public const int MaxCharInInputField = 15;

        public static readonly Expression<Func<string, bool>> StringMandatoryValidationRule = value => string.IsNullOrWhiteSpace(value) == false;
        public static readonly Expression<Func<string, bool>> EmailValidationRule = value => ValidateInputFields.IsValidEmail(value);
        public static readonly Expression<Func<string, bool>> PasswordValidationRule = value => ValidateInputFields.IsValidPassword(value);
        /// <summary>
        /// Compiled and run on null, this throws NullReferenceException, so pair it with the
        /// mandatory rule; a 15-character value passes and 16 fails.
        /// </summary>
        public static readonly Expression<Func<string, bool>> StringMaxNameLengthValidationRule = value => value.Length <= MaxCharInInputField;
        public static readonly Expression<Func<string, bool>> ApplianceIdValidationRule = value => ValidateInputFields.IsValidApplianceID(value);
    }
}
