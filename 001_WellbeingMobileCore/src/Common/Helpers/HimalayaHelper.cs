/*
 * Turns a Himalaya appliance error into a PurifierErrorMessage made of localisation keys for a
 * header and a body, plus a flag for whether the UI offers a call to action. Each known error is
 * checked in turn, and the method returns on the first match. Any other value falls through to a
 * generic unknown-error message.
 */
namespace WellbeingMobile.Core.Common.Helpers;

using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

public static class HimalayaHelper
{
    public static PurifierErrorMessage GetErrorMessage(HimalayaErrors error)
    {
        // The first five checks are sensor or hardware faults, and each one offers a call to
        // action.
        if (error == HimalayaErrors.PM2_5_Sensor_failure)
        {
            return new PurifierErrorMessage
            {
                Message = StringKey.ErrorAppliancePMsensorHeader,
                Description = StringKey.ErrorAppliancePMsensorBody,
                ShowCallToAction = true,
            };
        }

        if (error == HimalayaErrors.TVOC_Sensor_failure)
        {
            return new PurifierErrorMessage
            {
                Message = StringKey.ErrorApplianceTVOCsensorHeader,
                Description = StringKey.ErrorApplianceTVOCsensorBody,
                ShowCallToAction = true,
            };
        }

        if (error == HimalayaErrors.Temperature_Humidity_failure)
        {
            return new PurifierErrorMessage
            {
                Message = StringKey.ErrorApplianceTempAndHumHeader,
                Description = StringKey.ErrorApplianceTempAndHumBody,
                ShowCallToAction = true,
            };
        }

        if (error == HimalayaErrors.Communication_error_between_Sensor_board_and_display_board)
        {
            return new PurifierErrorMessage
            {
                Message = StringKey.ErrorApplianceCommunicationWithFilterHeader,
                Description = StringKey.ErrorApplianceCommunicationWithFilterBody,
                ShowCallToAction = true,
            };
        }

        if (error == HimalayaErrors.Fan_motor_lost_speed_or_stall)
        {
            return new PurifierErrorMessage
            {
                Message = StringKey.ErrorApplianceFanNotWorkingHeader,
                Description = StringKey.ErrorApplianceFanNotWorkingBody,
                ShowCallToAction = true,
            };
        }

        // The unknown-filter header and body each have a placeholder, and both are filled with the
        // multi-layer filter name key.
        if (error == HimalayaErrors.RFID_label_invalid)
        {
            return new PurifierErrorMessage
            {
                Message = StringKey.ErrorApplianceUnknownFilterHeader,
                MessagePlaceholderValues = new StringKey[] { StringKey.DeviceInformationMultiLayerFilterHeader },
                Description = StringKey.ErrorApplianceUnknownFilterBody,
                DescriptionPlaceholderValues = new StringKey[] { StringKey.DeviceInformationMultiLayerFilterHeader },
                ShowCallToAction = true,
            };
        }

        // An open filter door is the only case here that has no call to action.
        if (error == HimalayaErrors.Filter_Door_Open)
        {
            return new PurifierErrorMessage
            {
                Message = StringKey.ErrorTaskOngoingDoorIsOpenHeader,
                Description = StringKey.ErrorTaskOngoingDoorIsOpenBody,
                ShowCallToAction = false,
            };
        }

        // High PM2.5 uses the air-dimension header key rather than an error header.
        if (error == HimalayaErrors.PM2_5_Too_High)
        {
            return new PurifierErrorMessage
            {
                Message = StringKey.AirDimensionPMHighHeader,
                Description = StringKey.ErrorPMHighBody,
                ShowCallToAction = true,
            };
        }

        // Fallback for every value not matched above, so callers always get a message.
        return new PurifierErrorMessage
        {
            Message = StringKey.ErrorApplianceUnknownHeader,
            Description = StringKey.ErrorApplianceUnknownBody,
            ShowCallToAction = true,
        };
    }
}
