/*
 * Appliance screen whose lifecycle overrides do nothing; it only reports
 * IUnknownApplianceViewModel as its interface type.
 */
using System.Threading;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public class UnknownApplianceViewModel : ApplianceBase, IUnknownApplianceViewModel
    {
        public override System.Type ViewModelInterfaceType
        {
            get { return typeof(IUnknownApplianceViewModel); }
        }

        public UnknownApplianceViewModel(IWellbeingNavigation navigation) : base(navigation)
        {
        }

        public override void CleanUp()
        {
        }


        /// <summary>
        /// Init and the monitoring methods just await a one-millisecond delay and return, doing no
        /// work.
        /// </summary>
        public override async Task Init()
        {
            await Task.Delay(1);
            return;
        }

        public override async Task StartMonitoringChanges(CancellationTokenSource cancellationTokenSource)
        {
            await Task.Delay(1);
        }

        public override async void StopMonitoringChanges()
        {
            await Task.Delay(1);
        }

        public override void InformationWasUpdated()
        {
        }

    }
}
