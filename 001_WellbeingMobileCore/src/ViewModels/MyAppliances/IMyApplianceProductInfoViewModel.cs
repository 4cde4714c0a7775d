/*
 * Exposes product info values keyed by StringKey, each with a string value.
 */
using System.Collections.Generic;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public interface IMyApplianceProductInfoViewModel : ISubViewModel
    {
        Dictionary<StringKey, string> Values { get; }
    }
}
