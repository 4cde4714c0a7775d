/*
 * Fills a table of product facts for one appliance, chosen by the model type carried in the
 * navigation payload. InitWithPayload loads the payload, fetches the matching appliance view model
 * from the appliance state service, and replaces Values with a dictionary whose keys are resource
 * string keys and whose values are the appliance's data. Each supported model gets its own set of
 * rows. The A5 and A7 purifiers list separate NIU and MCU firmware versions, and the A9 purifier
 * lists one firmware version. The I9 robot adds a filter type row and has no last-update row. For
 * any other model, or when the appliance is not found, Values stays the empty dictionary created
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class MyApplianceProductInfoViewModel : WellbeingBaseViewModel, IMyApplianceProductInfoViewModel
    {
        private readonly IApplianceStateService _applianceStateService;
        private readonly ILanguageService _languageService;
        /// <summary>
        /// Starts as an empty dictionary rather than null, so a binding that reads Values before
        /// any payload arrives sees zero rows.
        /// </summary>
        private Dictionary<StringKey, string> _values;

        public Dictionary<StringKey, string> Values
        {
            get { return _values; }
            set 
            {
                _values = value;
                NotifyPropertyChanged();
            }
        }

        public MyApplianceProductInfoViewModel(IWellbeingNavigation navigation, IApplianceStateService applianceStateService, ILanguageService languageService) : base(navigation)
        {
            // FriendlyName is a fixed label for this screen and is not localized.
            FriendlyName = "Device Product Information Menu";

            _applianceStateService = applianceStateService;
            _languageService = languageService;
            _values = new Dictionary<StringKey, string>();
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            var payload = LoadPayload<ApplianceIdPayload>(payloadId);
            if (payload == null)
                return;

            switch (payload.ModelType)
            {
                case ApplianceModel.PureA5:
                    {
                        // The appliance is looked up by ID under its typed interface; a null
                        // result ends initialization and leaves Values as it was.
                        var appliance = _applianceStateService.GetAppliance<IPureA5ViewModel>(payload.ApplianceID);

                        if (appliance == null)
                            return;

                        // A new dictionary is assigned through the property setter, so
                        // NotifyPropertyChanged fires once with all rows; the numeric item ID is
                        // turned into text with ToString.
                        Values = new Dictionary<StringKey, string>()
                        {
                            {StringKey.ProductSetupScanBarcodeProductID, appliance.ItemId.ToString()},
                            {StringKey.MenuItemPNC, appliance.PncNumber},
                            {StringKey.MenuItemSerialNumber, appliance.SerialNumber},
                            {StringKey.MenuItemNIUFirmwareVersion, appliance.FirmwareVersion},
                            {StringKey.MenuItemMCUFirmwareVersion, appliance.FirmwareVersionMcu},
                            {StringKey.MenuItemLastUpdate, appliance.FirmwareLastUpdatedText}
                        };
                    }
                    break;
                case ApplianceModel.PureA7:
                    {
                        var appliance = _applianceStateService.GetAppliance<IPureA7ViewModel>(payload.ApplianceID);

                        if (appliance == null)
                            return;

                        Values = new Dictionary<StringKey, string>()
                        {
                            {StringKey.ProductSetupScanBarcodeProductID, appliance.ItemId.ToString()},
                            {StringKey.MenuItemPNC, appliance.PncNumber},
                            {StringKey.MenuItemSerialNumber, appliance.SerialNumber},
                            {StringKey.MenuItemNIUFirmwareVersion, appliance.FirmwareVersion},
                            {StringKey.MenuItemMCUFirmwareVersion, appliance.FirmwareVersionMcu},
                            {StringKey.MenuItemLastUpdate, appliance.FirmwareLastUpdatedText}
                        };
                    }
                    break;
                case ApplianceModel.PureA9:
                    {

                        // Unlike the other cases, the A9 lookup also passes the view model
                        // interface type from the payload, so this one call can return whichever
                        // purifier view model the payload names.
                        var appliance = _applianceStateService.GetPurifierAppliance(payload.ViewModelInterfaceType, payload.ApplianceID);

                        if (appliance == null)
                            return;

                        Values = new Dictionary<StringKey, string>()
                        {
                            {StringKey.ProductSetupScanBarcodeProductID, appliance.ItemId.ToString()},
                            {StringKey.MenuItemPNC, appliance.PncNumber},
                            {StringKey.MenuItemSerialNumber, appliance.SerialNumber},
                            {StringKey.MenuItemFirmwareVersion, appliance.FirmwareVersion},
                            {StringKey.MenuItemLastUpdate, appliance.FirmwareLastUpdatedText}
                        };
                    }
                    break;
                case ApplianceModel.PureI9:
                    {

                        var appliance = _applianceStateService.GetAppliance<IRobotViewModel>(payload.ApplianceID);

                        if (appliance == null)
                            return;

                        Values = new Dictionary<StringKey, string>()
                        {
                            {StringKey.MenuItemFilerType, _languageService.GetResourceString(StringKey.FilterTypeWashable)},
                            {StringKey.ProductSetupScanBarcodeProductID, appliance.ItemId.ToString()},
                            {StringKey.MenuItemPNC, appliance.PncNumber},
                            {StringKey.MenuItemSerialNumber, appliance.SerialNumber},
                            {StringKey.MenuItemFirmwareVersion, appliance.FirmwareVersion}
                        };
                    }
                    break;
            }
        }
    }
}
