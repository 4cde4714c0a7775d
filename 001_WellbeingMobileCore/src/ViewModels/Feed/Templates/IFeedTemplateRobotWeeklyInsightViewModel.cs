/*
 * Robot weekly insight: display texts plus raw figures for cleaned area as a float, session and
 * pitstop counts as ints, and cleaning duration as a TimeSpan.
 */
using System;

namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public interface IFeedTemplateRobotWeeklyInsightViewModel : IFeedTemplateBaseViewModel
    {
        string Header { get; }
        string Body { get; }
        string AreaCleanedText { get; }
        string CleaningSessionsText { get; }
        string TimesChargedText { get; }

        string Footer { get; }

        float CleanedAreaSquareMeter { get; }
        int SessionCount { get; }
        int PitstopCount { get; }
        TimeSpan CleaningDuration { get; }
    }
}
