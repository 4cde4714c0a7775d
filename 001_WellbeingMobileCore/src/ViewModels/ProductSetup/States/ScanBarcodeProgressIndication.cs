/*
 * Three progress values; Hide is first, so it is zero and the default.
 */
namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public enum ScanBarcodeProgressIndication
    {
        Hide,
        Show,
        Succeeded
    }
}
