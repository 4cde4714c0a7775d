/*
 * Error bit flags, each a distinct power of two, so several can combine. For example,
 * Err_ImpellerStuck | Err_PmNotResp is 64 + 256 = 320. None means no bit is set.
 */
using System;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [Flags]
    public enum AspenErrors
    {
        None = 0,
        Err_NfcTagNotPres_1 = 1,
        Err_NfcTagPresNotValid_1 = 2,
        Err_NfcTransceiver_1 = 4,
        Err_NfcTagNotPres_2 = 8,
        Err_NfcTagPresNotValid_2 = 16,
        Err_NfcTransceiver_2 = 32,
        Err_ImpellerStuck = 64,
        Err_GasNotResp = 128,
        Err_PmNotResp = 256,
        Err_TempRhNotResp = 512,
        Err_CommSensorUIBrd = 1024,
        PM2_5_Too_High = 2048
    }
}
