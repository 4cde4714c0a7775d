/*
 * Dust-bin-full notice for a robot: header, body and three emptying steps, all as ready strings.
 */
namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public interface IFeedTemplatePushRvcDustBinFullViewModel : IFeedTemplateBaseViewModel
    {
        string Header { get; }
        string Body { get; }
        string EmptyDustbinStep1 { get; }
        string EmptyDustbinStep2 { get; }
        string EmptyDustbinStep3 { get; }
    }
}
