/*
 * Robot detail contract: status and mode texts with icon enums, two RobotDetailButtonTypes values
 * for visible and disabled buttons, cleaning statistics as Microcharts entries with a loading flag
 * per series, chart colours, live-session texts and map view state, and async commands that start,
 * resume, pause or cancel the robot or show its history. HistorySavedState and
 * HistoryNerdSavedState are untyped slots for stored state, and two methods send analytics for the
 * timeline and the live view.
 */
using System;
using System.Collections.Generic;
using Microcharts;
using MvvmMobile.Core.Common;
using SkiaSharp;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IRobotDetailViewModel : ISubViewModel
    {
        IRobotViewModel Appliance { get; }

        RobotTimeline Timeline { get; }
        
        bool IsCharging { get; }

        string StatusText { get; }

        string StatusDescription { get; }

        RobotDetailButtonTypes VisibleButtons { get; }

        RobotDetailButtonTypes DisabledButtons { get; }

        string ModeText { get; }

        RobotModeIconTypes ModeIcon { get; }

        string CleanText { get; }

        RobotCleanIconTypes CleanIcon { get; }

        bool IsCleanOptionsEnabled { get; }

        bool IsModeOptionsEnabled { get; }
        
        /// <summary>
        /// Three chart series, each paired with one of the Loading flags below.
        /// </summary>
        List<Entry> SumAreaCleanedDaily { get; }

        List<Entry> SumAreaCleanedMonthly { get; }

        List<Entry> NumCleaningSessionsMonthly { get; }

        /// <summary>
        /// Totals are given as an int for area and a TimeSpan for duration.
        /// </summary>
        int SumAreaCleanedTotal { get; }

        TimeSpan SumDurationCleanedTotal { get; }

        bool LoadingSumAreaCleanedDaily { get; }

        bool LoadingSumAreaCleanedMonthly { get; }

        bool LoadingNumCleaningSessionsMonthly { get; }

        SKColor HistoryChartBackgroundColor { get; }

        SKColor HistoryChartValueColor { get; }
            
        string LiveCleaningSessionStartTime { get; }

        string LiveCleaningSessionDuration { get; }
        
        string LiveCleaningSessionAreaCovered { get; }

        VisibleLiveMapView VisibleLiveMapView { get; }
        StringKey SurfaceUnit { get; }

        bool ShowCherry { get; }

        /// <summary>
        /// Typed as object, so the code that stores state here and the code that reads it back must
        /// agree on the actual type.
        /// </summary>
        object HistorySavedState { get; set; }

        object HistoryNerdSavedState { get; set; }

        RelayCommand ShowModeControlCommand { get; }

        RelayCommand ShowCleanControlCommand { get; }

        RelayCommand ShowApplianceInfoCommand { get; }

        RelayCommand CancelCommand { get; }

        RelayCommandAsync StartRobotCommand { get; }

        RelayCommandAsync ResumeRobotCommand { get; }

        RelayCommandAsync PauseRobotCommand { get; }
        
        RelayCommandAsync CancelRobotCommand { get; }

        /// <summary>
        /// Async, unlike GoToMapsCommand and the navigation commands above.
        /// </summary>
        RelayCommandAsync ShowRobotHistoryCommand { get; }

        RelayCommand GoToMapsCommand { get; }

        void SendAnalyticsForTimeline();

        void SendAnalyticsForLiveView();
    }
}
