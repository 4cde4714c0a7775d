/*
 * Purifier weekly insight: display texts plus raw figures for working hours as a float, and
 * removed particle micrograms and cleaned air cubic metres as ints.
 */
namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public interface IFeedTemplatePurifierWeeklyInsightViewModel : IFeedTemplateBaseViewModel
    {
        string Header { get; }
        string Body { get; }
        string AirCleanedText { get; }
        string HotAirBalloonText { get; }
        string ParticlesRemovedText { get; }

        string Footer { get; }

        float WorkingHours { get; }
        int PM2_5ParticleRemovedMicrograms { get; }
        int CleanedAirCubicMeter { get; }
    }
}
