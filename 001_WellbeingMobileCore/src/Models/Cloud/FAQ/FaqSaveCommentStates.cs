/*
 * Save progress: Idle, which is zero and the default, or Saving.
 */
namespace WellbeingMobile.Core.Models.Cloud.FAQ
{
    public enum FaqSaveCommentStates
    {
        Idle,
        Saving
    }
}
