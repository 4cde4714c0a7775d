/*
 * Contract for section header view holders that receive a header string.
 */
namespace WellbeingMobile.Droid.Code.Common.UI.MvvmList
{
    public interface IMvvmListSectionViewHolderHeader
    {
        void SetHeader(string header);
    }
}
