/*
 * Picks between the Normal and Light appearance of a progress view.
 */
namespace WellbeingMobile.Droid.Code.Common.UI.Controls
{
    public enum ProgressViewColor
    {
        Normal,
        Light
    }
}
