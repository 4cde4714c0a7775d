/*
 * History chart contract for a robot: selected year and month, surface unit, graph entries with a
 * loading flag, scales, and cleaning sessions. Init is async and takes the parent robot detail
 * view model; SetCurrentYearAndMonthCommand takes a DateTime, and ShowHistoryDetailsCommand takes
 * one RobotCleanedArea.
 */
using System.Collections.Generic;
using Microcharts;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IRobotHistoryNerdViewModel : ISubViewModel
    {
        StringKey Title { get; }

        int SelectedYear { get; }

        int SelectedMonth { get; }

        StringKey SelectedMonthName { get; }

        StringKey SurfaceUnit { get; }

        bool LoadingGraphData { get; }

        List<Entry> GraphEntries { get; }

        int MaxScale { get; }

        List<int> HorizontalScale { get; }

        IColors Colors { get; }
        List<RobotHistoryNerdViewModel.CleaningSession> CleaningSessions { get; }

        System.Threading.Tasks.Task Init(IRobotDetailViewModel robotDetailViewModel);

        RelayCommand<System.DateTime> SetCurrentYearAndMonthCommand { get; }

        RelayCommand<RobotCleanedArea> ShowHistoryDetailsCommand { get; }

        RelayCommandAsync BackCommand { get; }
    }
}
