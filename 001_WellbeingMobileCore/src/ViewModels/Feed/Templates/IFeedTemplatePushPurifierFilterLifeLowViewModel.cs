/*
 * Purifier filter-life-low notice: header, body and details text, filter image and integer life,
 * and a web shop flag with a buy command.
 */
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public interface IFeedTemplatePushPurifierFilterLifeLowViewModel : IFeedTemplateBaseViewModel
    {
        string Header { get; }
        string Body { get; }
        bool WebShopEnabled { get; }
        string FilterImage { get; }
        int FilterLife { get; }
        string DetailsBody { get; }

        RelayCommand BuyFilterCommand { get; }
    }
}
