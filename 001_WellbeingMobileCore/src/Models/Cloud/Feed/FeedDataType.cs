/*
 * Feed item kinds, numbered from zero in order. The Push_-prefixed kinds sit between the weekly
 * summary entries.
 */
namespace WellbeingMobile.Core.Models.Cloud.Feed
{
    public enum FeedDataType
    {
        RVCLastWeekCleanedArea,
        Push_DustbinStatus_DustbinFull,
        Push_Filterlife1AspenMsg1,
        Push_Filterlife1AspenMsg2,
        Push_Filterlife2AspenMsg1,
        Push_Filterlife2AspenMsg2,
        Push_FilterlifeMsg1,
        Push_FilterlifeMsg2,
        HimalayaLastWeekAirJobDone,
        AspenLastWeekAirJobDone
    }
}
