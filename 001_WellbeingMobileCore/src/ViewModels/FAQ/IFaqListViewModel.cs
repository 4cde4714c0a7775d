/*
 * Exposes one FAQ type, with async commands to like a question and to comment on one. The comment
 * command takes the question and its text as one tuple.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.FAQ;

namespace WellbeingMobile.Core.ViewModels.FAQ
{
    public interface IFaqListViewModel : ISubViewModel
    {
        FaqType Item { get; }
        RelayCommandAsync<FaqQuestion> LikeQuestionCommand { get; }
        RelayCommandAsync<(FaqQuestion question, string comment)> CommentQuestionCommand { get; }
    }
}
