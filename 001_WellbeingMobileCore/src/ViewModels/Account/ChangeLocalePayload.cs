/*
 * Mutable settings passed to the change-locale screen and on to the terms screen, which reports
 * agreement back through HasAgreedToTC.
 */
using System;
using WellbeingMobile.Core.Models.Account;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class ChangeLocalePayload : IChangeLocalePayload
    {
        public bool IsNewUser { get; set; }
        public bool ShouldAgreeToTC { get; set; }
        public bool HasAgreedToTC { get; set; }
        public string SelectedCountryCode { get; set; }
        public Action CustomAction { get; set; }
    }
}
