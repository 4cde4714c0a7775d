/*
 * Contract for one past cleaning run: a map holder, a settable map name, and display texts for
 * area, start, mode, time, finish and charge. InitWithPayload is async and takes the parent robot
 * detail view model and a RobotHistoryDetailViewModel.Payload.
 */
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IRobotHistoryDetailViewModel : ISubViewModel
    {
        IMarchingSquareMapsHolder Map { get; }

        string MapName { get; set; }

        string LastCleanedAreaTimstampText { get; }

        string AreaText { get; }

        string StartText { get; }

        string ModeText { get; }

        string TimeText { get; }

        string FinishText { get; }

        string ChargedText { get; }

        Task InitWithPayload(IRobotDetailViewModel robotDetailViewModel, RobotHistoryDetailViewModel.Payload payload);

        RelayCommandAsync BackCommand { get; }

        RelayCommand GoToMapCommand { get; }
    }
}
