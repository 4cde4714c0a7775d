/*
 * Lets the user rename one appliance and saves the new name to the cloud. InitWithPayload finds
 * the appliance and copies its current name into the validated ProductName property. SaveCommand
 * stays disabled until CanSaveChanges allows it. UpdateApplianceName sends the name, and
 * IsConnectingToServer blocks a second save while the request runs. A success shows a toast and
 * navigates back, while a failure leaves the screen open.
 */
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class MyApplianceRenameProductViewModel : WellbeingBaseViewModel, IMyApplianceRenameProductViewModel
    {
        private readonly IApplianceStateService _applianceStateService;
        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        private readonly IPlatformService _platformService;
        private IApplianceBase _appliance;
        private bool _isConnectingToServer;

        public ValidatableProperty<string> ProductName { get; private set; }

        public bool IsConnectingToServer
        {
            get { return _isConnectingToServer; }
            set
            {
                _isConnectingToServer = value;
                NotifyPropertyChanged();
            }
        }

        public RelayCommandAsync SaveCommand { get; }

        public MyApplianceRenameProductViewModel(
            IWellbeingNavigation navigation,
            IApplianceStateService applianceStateService,
            ICloudDomainManagerService cloudDomainManagerService,
            IPlatformService platformService) : base(navigation)
        {
            FriendlyName = "Device Rename";
            _applianceStateService = applianceStateService;
            _cloudDomainManagerService = cloudDomainManagerService;
            _platformService = platformService;

            // The name is checked by a mandatory rule and a maximum-length rule, and IsValid
            // reflects both.
            ProductName = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.StringMaxNameLengthValidationRule);
            // Each edit raises a change for ProductName, so the view reads the value and its
            // validation state again.
            ProductName.ValueChangedListener = () => { NotifyPropertyChanged(nameof(ProductName)); };

            SaveCommand = new RelayCommandAsync(UpdateApplianceName, CanSaveChanges);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Clears the busy flag on every activation, so a screen the user returns to after an
            // interrupted save does not keep blocking saves.
            IsConnectingToServer = false;
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            var payload = LoadPayload<ApplianceIdPayload>(payloadId);
            if (payload == null)
                return;

            _appliance = _applianceStateService.GetAppliance(payload.ViewModelInterfaceType, payload.ApplianceID);
            if (_appliance == null)
                return;

            ProductName.Value = _appliance.ApplianceName;
            NotifyPropertyChanged(nameof(ProductName));
        }

        private bool CanSaveChanges(object param)
        {
            // Example: with the stored name "Kitchen", typing "Kitchen" keeps the command disabled
            // and "  " is rejected as whitespace. "Bedroom" is allowed only if both rules pass and
            // no save is running.
            if (_appliance == null) return false;
            if (ProductName.Value == _appliance.ApplianceName) return false;
            return !string.IsNullOrWhiteSpace(ProductName.Value) && !_isConnectingToServer && ProductName.IsValid;
        }

        private async Task UpdateApplianceName(object param)
        {
            // Set before the request so CanSaveChanges returns false while the save is in flight.
            IsConnectingToServer = true;

            var response = await _cloudDomainManagerService?.UpdateAppliance(_appliance.ItemId, ProductName.Value, null);
            if (response.Success)
            {
                _platformService.ShowToast(StringKey.AccountManagementChangePasswordSaved);
            }
            else
            {
                // On failure the flag is cleared and the screen stays open so the user can try
                // again; no message is shown.
                IsConnectingToServer = false;
                return;
            }

            IsConnectingToServer = false;
            Navigation?.NavigateBack();
        }
    }
}
