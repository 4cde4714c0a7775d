/*
 * Keys for the object dictionary that states exchange. Values are untyped, so each reader must
 * cast to whatever type the writer stored under that key.
 */
namespace WellbeingMobile.Core.Common.StateMachine
{
    public enum StateDataKey
    {
        RandomHash,
        ApplianceID,
        ApplianceName,
        CertificateThumbprint,
        IPAddress,
        WiFiName,
        WiFiPassword,
        ApplianceWiFis,
        ApplianceModel,
        ErrorMessage,
        RemoteCertificatesRawData64,
        SignedHash,
        ApplianceCloudPassword,
        Location,
        SkipConnectingHotspot,
        HimalayaModel,
        FirmwareVersion
    }
}
