/*
 * Filter info: title, image, type name, the filter object, description and three change texts, a
 * not-set flag, and a web shop flag with a buy command.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public interface IMyApplianceFilterInfoViewModel : ISubViewModel
    {
        string Title { get; }
        string FilterImage { get; }
        string FilterTypeName { get; }
        PurifierFilter Filter { get; }
        string FilterDescriptionHeader { get; }
        string FilterDescriptionBody { get; }
        string FilterChangeText_1 { get; }
        string FilterChangeText_2 { get; }
        string FilterChangeText_3 { get; }
        bool IsFilterNotSet { get; }
        bool WebShopLinkEnabled { get; }
        RelayCommand BuyFilterCommand { get; }
    }
}
