/*
 * Turns one purifier error code into the header and body string keys shown to the user:
 * GetErrorMessage picks the pair with a switch, and Message wraps it in a PurifierErrorMessage.
 */
namespace WellbeingMobile.Core.Common.Helpers;

using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

public static class AspenHelper
{
    /// <summary>
    /// Message for one error flag; a value that is not exactly one known flag gets the unknown error.
    /// </summary>
    public static PurifierErrorMessage GetErrorMessage(AspenErrors error)
    {
        switch (error)
        {
            // Both tag-missing codes share one message; the invalid-tag and transceiver pairs
            // below follow the same pattern.
            case AspenErrors.Err_NfcTagNotPres_1:
            case AspenErrors.Err_NfcTagNotPres_2:
                return Message(StringKey.ErrorAspenFilterTagMissingHeader, StringKey.ErrorAspenFilterTagMissingBody);

            case AspenErrors.Err_NfcTagPresNotValid_1:
            case AspenErrors.Err_NfcTagPresNotValid_2:
                return Message(StringKey.ErrorAspenFilterInvalidHeader, StringKey.ErrorAspenFilterInvalidBody);

            case AspenErrors.Err_NfcTransceiver_1:
            case AspenErrors.Err_NfcTransceiver_2:
            // A sensor-to-UI-board communication error is shown with the filter communication
            // message.
            case AspenErrors.Err_CommSensorUIBrd:
                return Message(StringKey.ErrorApplianceCommunicationWithFilterHeader, StringKey.ErrorApplianceCommunicationWithFilterBody);

            case AspenErrors.Err_ImpellerStuck:
                return Message(StringKey.ErrorApplianceFanNotWorkingHeader, StringKey.ErrorApplianceFanNotWorkingBody);

            case AspenErrors.Err_GasNotResp:
                return Message(StringKey.ErrorApplianceTVOCsensorHeader, StringKey.ErrorApplianceTVOCsensorBody);

            case AspenErrors.Err_PmNotResp:
                return Message(StringKey.ErrorAppliancePMsensorHeader, StringKey.ErrorAppliancePMsensorBody);

            case AspenErrors.Err_TempRhNotResp:
                return Message(StringKey.ErrorApplianceTempAndHumHeader, StringKey.ErrorApplianceTempAndHumBody);

            // High PM2.5 pairs the air-dimension header with an error body.
            case AspenErrors.PM2_5_Too_High:
                return Message(StringKey.AirDimensionPMHighHeader, StringKey.ErrorPMHighBody);

            default:
                return Message(StringKey.ErrorApplianceUnknownHeader, StringKey.ErrorApplianceUnknownBody);
        }
    }

    /// <summary>
    /// Every result, the unknown one included, sets ShowCallToAction to true.
    /// </summary>
    private static PurifierErrorMessage Message(StringKey message, StringKey description)
    {
        return new PurifierErrorMessage
        {
            Message = message,
            Description = description,
            ShowCallToAction = true,
        };
    }
}
