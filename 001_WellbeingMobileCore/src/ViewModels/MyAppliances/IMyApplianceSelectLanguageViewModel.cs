/*
 * Exposes a string-to-string dictionary of values, the selected language code, and an async
 * command taking a language string.
 */
using System.Collections.Generic;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public interface IMyApplianceSelectLanguageViewModel : ISubViewModel
    {
        Dictionary<string, string> Values { get; }
        string SelectedLanguageCode { get; }
        RelayCommandAsync<string> SelectLanguageCommand { get; }
    }
}
