/*
 * Turns a robot's cloud message list into a RobotErrors value and maps single RobotErrors values
 * to header and body string keys. Errors reads ErrorMessages.Messages on every access. It starts
 * from None and ORs in one flag per listed InternalErrorID, or returns NotDefined when the list is
 * absent. HasErrors recomputes Errors each time it is read. GetErrorMessage is static and needs no
 * instance: a caller passes one error value and gets a new RobotErrorMessage with the texts to
 * show and whether to offer a call to action.
 */
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Providers;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    /// <summary>
    /// Dustbin and ErrorMessages are the only members bound to JSON; Errors and HasErrors are
    /// computed and ignored by the serializer.
    /// </summary>
    public class RobotErrorCommon
    {
        /// <summary>
        /// Bound to the JSON key dustbinStatus. Errors never reads it; it looks only at the message
        /// list.
        /// </summary>
        [JsonProperty("dustbinStatus")]
        public Dustbin Dustbin { get; set; }
        /// <summary>
        /// Bound to messageList. Its Messages collection drives Errors, and a null here or in
        /// Messages makes Errors return NotDefined.
        /// </summary>
        [JsonProperty("messageList")]
        public ErrorMessages ErrorMessages { get; set; }

        /// <summary>
        /// Nothing is cached, so every read, including each HasErrors check, walks the whole
        /// message list again.
        /// </summary>
        [JsonIgnore]
        public RobotErrors Errors
        {
            get
            {
                // Starting at None means an empty but non-null list returns None, which HasErrors
                // reports as no errors.
                var error = RobotErrors.None;

                // A missing messageList and a missing Messages both land here. The result is
                // NotDefined alone, with no other flag added.
                if (ErrorMessages?.Messages == null)
                {
                    error = RobotErrors.NotDefined;
                }
                else
                {
                    // Each message adds its flag with bitwise OR, so list order doesn't matter and
                    // a repeated ID sets its flag only once. For example, IDs 10001 then 10003
                    // give MissingBattery | RightMotorStuck.
                    ErrorMessages?.Messages?.ForEach(err =>
                    {
                        // The listed IDs fall in four ranges: 10001 to 10042, 20001 to 20006,
                        // 30001 to 30002, and 40001. Each listed ID sets exactly one flag.
                        switch (err.InternalErrorID)
                        {
                            case 10001:
                                error |= RobotErrors.MissingBattery;
                                break;
                            // 10002 and 10003 set separate left and right flags, and
                            // GetErrorMessage gives each its own wheel texts.
                            case 10002:
                                error |= RobotErrors.LeftMotorStuck;
                                break;
                            case 10003:
                                error |= RobotErrors.RightMotorStuck;
                                break;
                            case 10004:
                                error |= RobotErrors.RollerBrushStuck;
                                break;
                            // 10005 and 10029 set two different flags, but GetErrorMessage shows
                            // both with the same robot-stuck texts.
                            case 10005:
                                error |= RobotErrors.RobotStuckCantUntangle;
                                break;
                            // 10006 and 10007 set distinct flags that GetErrorMessage maps to
                            // identical 3D vision texts.
                            case 10006:
                                error |= RobotErrors.ClearingCameraFailed1;
                                break;
                            case 10007:
                                error |= RobotErrors.ClearingCameraFailed2;
                                break;
                            // 10008, 10009 and 10022 all lead to the charger-problem header in
                            // GetErrorMessage.
                            case 10008:
                                error |= RobotErrors.ChargerUnderVoltage;
                                break;
                            case 10009:
                                error |= RobotErrors.ChargerOverVoltage;
                                break;
                            case 10010:
                                error |= RobotErrors.NavigationBoardNotStarting;
                                break;
                            case 10011:
                                error |= RobotErrors.NavigationBoardNoHeartbeat;
                                break;
                            // 10012 to 10015 set four flags that all show the not-charging header.
                            case 10012:
                                error |= RobotErrors.UnableToChargeCellUnavailable;
                                break;
                            case 10013:
                                error |= RobotErrors.UnableToChargeLowTimeout;
                                break;
                            case 10014:
                                error |= RobotErrors.UnableToChargeNormalTimeout;
                                break;
                            case 10015:
                                error |= RobotErrors.BatteryVoltageDifference;
                                break;
                            case 10016:
                                error |= RobotErrors.ChargingOverTemperature;
                                break;
                            // 10017 is shown with the upgrade-failed texts and a call to action,
                            // the same as 10023 and 10024.
                            case 10017:
                                error |= RobotErrors.UIBoardNoHeartbeat;
                                break;
                            case 10018:
                                error |= RobotErrors.ProductionDataInvalid;
                                break;
                            case 10019:
                                error |= RobotErrors.TooMuchSlipping;
                                break;
                            case 10020:
                                error |= RobotErrors.SideBrushStuck;
                                break;
                            case 10021:
                                error |= RobotErrors.NavigationBoardNoInternalHeartbeat;
                                break;
                            case 10022:
                                error |= RobotErrors.ChargerTooWeak;
                                break;
                            case 10023:
                                error |= RobotErrors.SoftwareUpgradeFailed;
                                break;
                            case 10024:
                                error |= RobotErrors.ModeWrongProtocolVersion;
                                break;
                            case 10025:
                                error |= RobotErrors.NeedsService;
                                break;
                            case 10026:
                                error |= RobotErrors.LaserSupervision;
                                break;
                            case 10027:
                                error |= RobotErrors.RampupTimeout;
                                break;
                            case 10028:
                                error |= RobotErrors.WatchdogReset;
                                break;
                            case 10029:
                                error |= RobotErrors.RobotStuckUntangleFails;
                                break;
                            // 10030 to 10041 come in left and right pairs. Each ID sets its own
                            // flag, so the same fault reported on both sides appears as two flags.
                            case 10030:
                                error |= RobotErrors.LeftLaserShouldBeOff;
                                break;
                            case 10031:
                                error |= RobotErrors.RightLaserShouldBeOff;
                                break;
                            case 10032:
                                error |= RobotErrors.LeftLaserIntensityTooHigh;
                                break;
                            case 10033:
                                error |= RobotErrors.RightLaserIntensityTooHigh;
                                break;
                            case 10034:
                                error |= RobotErrors.LeftLaserPulseTooLong;
                                break;
                            case 10035:
                                error |= RobotErrors.RightLaserPulseTooLong;
                                break;
                            case 10036:
                                error |= RobotErrors.LeftLaserFrequencyTooHigh;
                                break;
                            case 10037:
                                error |= RobotErrors.RightLaserFrequencyTooHigh;
                                break;
                            case 10038:
                                error |= RobotErrors.LeftLaserFrequencyTooLow;
                                break;
                            case 10039:
                                error |= RobotErrors.RightLaserFrequencyTooLow;
                                break;
                            case 10040:
                                error |= RobotErrors.LeftLaserIntensityTooLow;
                                break;
                            case 10041:
                                error |= RobotErrors.RightLaserIntensityTooLow;
                                break;
                            // 10042 is the last ID handled in the 100xx range.
                            case 10042:
                                error |= RobotErrors.MainAssertion;
                                break;
                            // The 20001 to 20006 range sets the Deb-prefixed flags. These are
                            // separate from the similarly named LaserSupervision, RampupTimeout
                            // and WatchdogReset flags set by 10026, 10027 and 10028.
                            case 20001:
                                error |= RobotErrors.DebProgrammingError;
                                break;
                            case 20002:
                                error |= RobotErrors.DebLaserSupervision;
                                break;
                            case 20003:
                                error |= RobotErrors.DebRampupTimeout;
                                break;
                            case 20004:
                                error |= RobotErrors.DebSpeedTimeout;
                                break;
                            case 20005:
                                error |= RobotErrors.DebWatchdogTimeout;
                                break;
                            case 20006:
                                error |= RobotErrors.DebNavRobotLost;
                                break;
                            // 30001 and 30002 are the only battery temperature IDs, and
                            // GetErrorMessage gives them different headers.
                            case 30001:
                                error |= RobotErrors.BatteryCriticallyCold;
                                break;
                            case 30002:
                                error |= RobotErrors.BatteryCriticallyHot;
                                break;
                            // 40001 sets NavigationInternalNoHeartbeat, a different flag from
                            // NavigationBoardNoInternalHeartbeat, which 10021 sets.
                            case 40001:
                                error |= RobotErrors.NavigationInternalNoHeartbeat;
                                break;
                            // Any ID not listed above sets Unknown. Several unlisted IDs still add
                            // only that one flag, so IDs 10001 and 99999 together give
                            // MissingBattery | Unknown.
                            default: error |= RobotErrors.Unknown; break;
                        }
                    });
                }

                // The result may hold several flags at once. To show text, callers pass single
                // flags to GetErrorMessage, because a combined value that equals no listed member
                // falls to its default case.
                return error;
            }
        }

        /// <summary>
        /// True whenever Errors is anything other than None. A non-null but empty message list
        /// gives false.
        /// </summary>
        [JsonIgnore]
        public bool HasErrors => Errors != RobotErrors.None;

        /// <summary>
        /// Maps one RobotErrors value to a new RobotErrorMessage holding a header key, a body key
        /// and a call-to-action flag. Many errors share the same texts. Only five cases set
        /// ShowCallToAction to true: UIBoardNoHeartbeat, ProductionDataInvalid,
        /// SoftwareUpgradeFailed, ModeWrongProtocolVersion and NeedsService. Each call builds a new
        /// object, so a caller can change the result without affecting other calls.
        /// </summary>
        public static RobotErrorMessage GetErrorMessage(RobotErrors error)
        {
            // Matches by equality, not by testing flags. A combined value such as MissingBattery |
            // LeftMotorStuck matches no case unless it equals a listed member, and then gets the
            // unknown texts from default. None and NotDefined have no case of their own and also
            // end in default.
            switch (error)
            {
                // MissingBattery is the only case that uses the batteries-missing texts.
                case RobotErrors.MissingBattery:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceBatteriesAreMissingHeader,
                        Description = StringKey.ErrorApplianceBatteriesAreMissingBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.LeftMotorStuck:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoingLeftWheelHeader,
                        Description = StringKey.ErrorTaskOngoingLeftWheelBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RightMotorStuck:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoingRightWheelHeader,
                        Description = StringKey.ErrorTaskOngoingRightWheelBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RollerBrushStuck:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoingBrushRollHeader,
                        Description = StringKey.ErrorTaskOngoingBrushRollBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RobotStuckCantUntangle:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoingRobotStuckHeader,
                        Description = StringKey.ErrorTaskOngoingRobotStuckBody,
                        ShowCallToAction = false
                    };
                // ClearingCameraFailed1 and ClearingCameraFailed2 return identical 3D vision
                // texts.
                case RobotErrors.ClearingCameraFailed1:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoing3DVisionSystemHeader,
                        Description = StringKey.ErrorTaskOngoing3DVisionSystemBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.ClearingCameraFailed2:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoing3DVisionSystemHeader,
                        Description = StringKey.ErrorTaskOngoing3DVisionSystemBody,
                        ShowCallToAction = false
                    };
                // Under-voltage and over-voltage share the charger-problem texts. ChargerTooWeak
                // uses the same header with a power-problem body.
                case RobotErrors.ChargerUnderVoltage:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceChargerProblemHeader,
                        Description = StringKey.ErrorApplianceChargerProblemBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.ChargerOverVoltage:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceChargerProblemHeader,
                        Description = StringKey.ErrorApplianceChargerProblemBody,
                        ShowCallToAction = false
                    };
                // Pairs the internal-failure header with the laser-problem body, while
                // NavigationBoardNoHeartbeat below pairs it with the internal-failure body.
                case RobotErrors.NavigationBoardNotStarting:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorLaserProblemBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.NavigationBoardNoHeartbeat:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                // The four charging cases share the not-charging header. Only this
                // cell-unavailable case uses the battery-problem body; the other three use the
                // not-charging body.
                case RobotErrors.UnableToChargeCellUnavailable:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceNotChargingHeader,
                        Description = StringKey.ErrorApplianceBatteryProblemBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.UnableToChargeLowTimeout:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceNotChargingHeader,
                        Description = StringKey.ErrorApplianceNotChargingBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.UnableToChargeNormalTimeout:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceNotChargingHeader,
                        Description = StringKey.ErrorApplianceNotChargingBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.BatteryVoltageDifference:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceNotChargingHeader,
                        Description = StringKey.ErrorApplianceNotChargingBody,
                        ShowCallToAction = false
                    };
                // ChargingOverTemperature and BatteryCriticallyHot return the same overheating
                // texts.
                case RobotErrors.ChargingOverTemperature:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceOverheatingHeader,
                        Description = StringKey.ErrorApplianceOverheatingBody,
                        ShowCallToAction = false
                    };
                // Shares the upgrade-failed texts and the call to action with
                // SoftwareUpgradeFailed and ModeWrongProtocolVersion.
                case RobotErrors.UIBoardNoHeartbeat:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceUpgradeFailedHeader,
                        Description = StringKey.ErrorApplianceUpgradeFailedBody,
                        ShowCallToAction = true
                    };
                // One of the five cases with ShowCallToAction set to true, and the only one using
                // the production-data texts.
                case RobotErrors.ProductionDataInvalid:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceProductionDataHeader,
                        Description = StringKey.ErrorApplianceProductionDataBody,
                        ShowCallToAction = true
                    };
                case RobotErrors.TooMuchSlipping:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoingSlippingHeader,
                        Description = StringKey.ErrorTaskOngoingSlippingBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.SideBrushStuck:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoingSideBrushHeader,
                        Description = StringKey.ErrorTaskOngoingSideBrushBody,
                        ShowCallToAction = false
                    };
                // NavigationBoardNoInternalHeartbeat, RampupTimeout, WatchdogReset and
                // NavigationInternalNoHeartbeat all pair the internal-failure header with the
                // restart body.
                case RobotErrors.NavigationBoardNoInternalHeartbeat:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorInternalFailureRestartBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.ChargerTooWeak:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceChargerProblemHeader,
                        Description = StringKey.ErrorAppliancePowerProblemBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.SoftwareUpgradeFailed:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceUpgradeFailedHeader,
                        Description = StringKey.ErrorApplianceUpgradeFailedBody,
                        ShowCallToAction = true
                    };
                case RobotErrors.ModeWrongProtocolVersion:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceUpgradeFailedHeader,
                        Description = StringKey.ErrorApplianceUpgradeFailedBody,
                        ShowCallToAction = true
                    };
                // NeedsService is the only case that uses the service-needed texts, and it also
                // offers a call to action.
                case RobotErrors.NeedsService:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorServiceNeededHeader,
                        Description = StringKey.ErrorServiceNeededBody,
                        ShowCallToAction = true
                    };
                // The laser cases use the laser-problem header. Most pair it with the
                // internal-failure body; LeftLaserShouldBeOff and DebLaserSupervision use the
                // laser-problem body instead.
                case RobotErrors.LaserSupervision:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RampupTimeout:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorInternalFailureRestartBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.WatchdogReset:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorInternalFailureRestartBody,
                        ShowCallToAction = false
                    };
                // RobotStuckCantUntangle, RobotStuckUntangleFails and DebSpeedTimeout all return
                // the robot-stuck texts.
                case RobotErrors.RobotStuckUntangleFails:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoingRobotStuckHeader,
                        Description = StringKey.ErrorTaskOngoingRobotStuckBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.LeftLaserShouldBeOff:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorLaserProblemBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RightLaserShouldBeOff:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.LeftLaserIntensityTooHigh:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RightLaserIntensityTooHigh:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.LeftLaserPulseTooLong:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RightLaserPulseTooLong:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.LeftLaserFrequencyTooHigh:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RightLaserFrequencyTooHigh:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.LeftLaserFrequencyTooLow:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RightLaserFrequencyTooLow:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.LeftLaserIntensityTooLow:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.RightLaserIntensityTooLow:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.MainAssertion:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                // DebProgrammingError returns the same texts as Unknown and the default case.
                case RobotErrors.DebProgrammingError:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceUnknownHeader,
                        Description = StringKey.ErrorApplianceUnknownBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.DebLaserSupervision:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorLaserProblemHeader,
                        Description = StringKey.ErrorLaserProblemBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.DebRampupTimeout:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.DebSpeedTimeout:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorTaskOngoingRobotStuckHeader,
                        Description = StringKey.ErrorTaskOngoingRobotStuckBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.DebWatchdogTimeout:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorApplianceInternalFailureBody,
                        ShowCallToAction = false
                    };
                // DebNavRobotLost is the only case that uses the robot-lost texts.
                case RobotErrors.DebNavRobotLost:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorRobotLostHeader,
                        Description = StringKey.ErrorRobotLostBody,
                        ShowCallToAction = false
                    };
                // Pairs the battery-problem header with the restart body. The hot counterpart
                // below uses the overheating texts instead.
                case RobotErrors.BatteryCriticallyCold:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorBatteryProblemHeader,
                        Description = StringKey.ErrorInternalFailureRestartBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.BatteryCriticallyHot:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceOverheatingHeader,
                        Description = StringKey.ErrorApplianceOverheatingBody,
                        ShowCallToAction = false
                    };
                case RobotErrors.NavigationInternalNoHeartbeat:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceInternalFailureHeader,
                        Description = StringKey.ErrorInternalFailureRestartBody,
                        ShowCallToAction = false
                    };
                // Errors never sets DustbinOut, so this case is reached only when a caller passes
                // that value directly.
                case RobotErrors.DustbinOut:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorDustbinOutHeader,
                        Description = StringKey.ErrorDustbinOutBody,
                        ShowCallToAction = false
                    };
                // Unknown, which comes from any unlisted InternalErrorID, returns the same texts
                // as the default case.
                case RobotErrors.Unknown:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceUnknownHeader,
                        Description = StringKey.ErrorApplianceUnknownBody,
                        ShowCallToAction = false
                    };
                // Covers None, NotDefined, combined flag values and any member without its own
                // case. It always returns the unknown texts with no call to action.
                default:
                    return new RobotErrorMessage
                    {
                        Message = StringKey.ErrorApplianceUnknownHeader,
                        Description = StringKey.ErrorApplianceUnknownBody,
                        ShowCallToAction = false
                    };
            }
        }
    }
}
