/*
 * Shows a fixed notice that particulate levels are too high, with header, body and button text
 * looked up from the language service. InitWithPayload loads a navigation payload carrying the
 * appliance name and model and copies both into properties that raise change notifications. The
 * cancel command navigates back.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using static MvvmMobile.Core.Mvvm.Api.Resolver;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// Read back as IPurifierPMTooHighPayload by InitWithPayload, which copies both properties as
    /// given.
    /// </summary>
    public class PurifierPMTooHighPayload : IPurifierPMTooHighPayload
    {
        public string ApplianceName { get; set; }

        public ApplianceModel Model { get; set; }
    }

    public class PurifierPMTooHighViewModel : WellbeingBaseViewModel, IPurifierPMTooHighViewModel
    {
        private string _applianceName;
        public string ApplianceName
        {
            // A null name from the payload is turned into an empty string here, so bindings never
            // receive null.
            get => _applianceName ?? ""; private set
            {
                _applianceName = value;
                NotifyPropertyChanged(nameof(ApplianceName));
            }
        }

        private ApplianceModel _applianceModel;
        public ApplianceModel ApplianceModel
        {
            get => _applianceModel; private set
            {
                _applianceModel = value;
                NotifyPropertyChanged(nameof(ApplianceModel));
            }
        }

        public string Header
        {
            get
            {
                // The service is resolved on every read and no change notification is raised for
                // these texts, so each shows the language in effect when a binding reads it.
                var translationService = Resolve<ILanguageService>();
                return translationService.GetResourceString(StringKey.AirDimensionPMHighHeader);
            }
        }

        public string Body
        {
            get
            {
                var translationService = Resolve<ILanguageService>();
                return translationService.GetResourceString(StringKey.AirDimensionPMHighBody);
            }
        }

        public string Done
        {
            get
            {
                var translationService = Resolve<ILanguageService>();
                return translationService.GetResourceString(StringKey.DoneButton);
            }
        }

        public RelayCommand CancelCommand { get; }

        public PurifierPMTooHighViewModel(IWellbeingNavigation navigation)
            : base(navigation)
        {
            FriendlyName = "Purifier PM-Too-High View";
            // The null-conditional call makes the command do nothing when no navigation object is
            // set.
            CancelCommand = new RelayCommand(() => { Navigation?.NavigateBack(); });
        }

        public override void InitWithPayload(Guid payloadId)
        {
            // The base call runs first. If no payload is found the method returns early and leaves
            // name and model unchanged.
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<IPurifierPMTooHighPayload>(payloadId);
            if (payload is null)
            {
                return;
            }

            ApplianceName = payload.ApplianceName;
            ApplianceModel = payload.Model;
        }
    }
}
