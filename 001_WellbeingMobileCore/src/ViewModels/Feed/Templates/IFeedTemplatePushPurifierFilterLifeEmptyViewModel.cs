/*
 * Purifier filter-life-empty notice: header and body, a web shop flag with a buy command, filter
 * image and life, and three filter-change steps framed by details header and footer.
 */
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public interface IFeedTemplatePushPurifierFilterLifeEmptyViewModel : IFeedTemplateBaseViewModel
    {
        string Header { get; }
        string Body { get; }
        bool WebShopEnabled { get; }
        string FilterImage { get; }
        int FilterLife { get; }
        string DetailsHeader { get; }
        string ChangeFilterStep1 { get; }
        string ChangeFilterStep2 { get; }
        string ChangeFilterStep3 { get; }
        string DetailsFooter { get; }

        RelayCommand BuyFilterCommand { get; }
    }
}
