/*
 * Exposes cloud labels, a settable index choosing one of them, and a command that takes that index
 * as an int.
 */
using System.Collections.Generic;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.DevSettings
{
    public interface IDevSettingsViewModel : ISubViewModel
    {
        List<string> CloudLabels { get; }
        int SelectedCloud { get; set; }
        RelayCommand<int> SetSelectedCloudCommand { get; }
    }
}
