/*
 * Shows the questions of one FAQ category passed in as a payload, and lets the user like a
 * question or comment on it. A like calls the cloud service and then marks the question liked. A
 * comment is stored on the question and its state is set to Saving while it is sent. The state
 * then returns to Idle, and a toast reports success or failure.
 */
namespace WellbeingMobile.Core.ViewModels.FAQ
{
    using System;
	using System.Threading.Tasks;
	using Models;
	using Models.Cloud;
	using Models.Cloud.FAQ;
	using MvvmMobile.Core.Common;
    using MvvmMobile.Core.Mvvm.Api;
    using MvvmMobile.Core.ViewModel;
    using Navigation;
    using Services;
    using Services.Cloud;

    public class FaqListViewModel : WellbeingBaseViewModel, IFaqListViewModel
    {
        #region ctr

        private readonly ICloudFaqService _cloudFaqService;
        private readonly IPlatformService _platformService;

        public FaqListViewModel(IWellbeingNavigation navigation,
            ICloudFaqService cloudFaqService,
            IPlatformService platformService) :
            base(navigation)
        {
            _cloudFaqService = cloudFaqService;
            _platformService = platformService;

            LikeQuestionCommand = new RelayCommandAsync<FaqQuestion>(ExecuteLikeQuestion);
            CommentQuestionCommand =
                new RelayCommandAsync<(FaqQuestion question, string comment)>(ExecuteCommentQuestion);
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            // If no payload is found, Item and FriendlyName stay unset.
            var item = LoadPayload<FaqType>(payloadId);

            if (item == null)
                return;

            FriendlyName = "FAQ Category Landing - " + item.Name;
            Item = item;
        }

        #endregion ctr

        #region ViewModel properties

        private FaqType _item;

        public FaqType Item
        {
            get => _item;
            private set
            {
                _item = value;
                NotifyPropertyChanged(nameof(Item));
            }
        }

        #endregion ViewModel properties

        #region LikeQuestion

        public RelayCommandAsync<FaqQuestion> LikeQuestionCommand { get; }

        private async Task ExecuteLikeQuestion(FaqQuestion question)
        {
            if (question == null)
            {
                return;
            }

            await _cloudFaqService?.LikeAnswer(question.Id);
            // Liked is set only after the cloud call completes, so the flag is not set if the call
            // throws.
            question.Liked = true;
        }

        #endregion LikeQuestion

        #region CommentQuestion

        public RelayCommandAsync<(FaqQuestion question, string comment)> CommentQuestionCommand { get; }

        private async Task ExecuteCommentQuestion((FaqQuestion question, string comment) data)
        {
            // Empty or whitespace-only comments are ignored without calling the service.
            if (data.question == null || string.IsNullOrWhiteSpace(data.comment))
            {
                return;
            }

            // The text stays on the question if sending fails, because only the success path
            // clears it.
            data.question.Comment = data.comment;
            data.question.SaveCommentState = FaqSaveCommentStates.Saving;

            var response = await _cloudFaqService?.CommentAnswer(data.question.Id, data.comment);

            // Idle is restored before the result is checked, so both outcomes leave the question
            // out of the Saving state.
            data.question.SaveCommentState = FaqSaveCommentStates.Idle;

            if (!response.Success)
            {
                _platformService?.ShowToast(StringKey.SnackbarCommentFailed);
                return;
            }

            // Clearing and collapsing happen only on success, followed by the feedback toast.
            data.question.Comment = string.Empty;
            data.question.CommentExpanded = false;
            _platformService?.ShowToast(StringKey.FAQFeedbackToast);
        }

        #endregion CommentQuestion
    }
}
