/*
 * Binds one FAQ question row in a RecyclerView. The constructor looks up every child view once and
 * wires the like tap and the comment counter. Update runs on each bind and pushes a FaqItem's
 * text, expand state, like state and comment state into those views. The like handler and the
 * counter depend on what the last Update left behind (Item, _likeCommand and the "count/max" label
 * text), so Update must run before they can do anything. The question can carry a rounded "new"
 * tag drawn by a nested ReplacementSpan, and the comment length limit is replaced on every bind.
 */
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using FFImageLoading;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using System.Linq;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.FAQ;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.Feed.FAQ;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI.Controls;

namespace WellbeingMobile.Droid.Code.UI.FAQ.FaqQA
{
    public class FaqQuestionViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Holds the item from the latest Update and is null until the first bind; the like handler
        /// ignores taps while it is null. Update compares it by reference to decide whether to
        /// clear the comment box.
        /// </summary>
        public FaqItem Item { get; private set; }

        public ImageView ImgLike { get; private set; }

        public ImageView ImgComment { get; private set; }

        public View LayoutComment { get; private set; }

        public EditText TxtComment { get; private set; }

        /// <summary>
        /// Exposed with the other views; this class sets its label and enabled state but attaches
        /// no click handling to it, nor to ImgComment or LayoutQuestion.
        /// </summary>
        public RoundedButton BtnComment { get; private set; }

        public View RootView { get; private set; }

        public View LayoutQuestion { get; private set; }

        public ImageView ImgExpand { get; private set; }

        public View LayoutAnswer { get; private set; }

        public View Seperator { get; private set; }

        /// <summary>
        /// Shows "typed/max", for example "12/500"; Update writes the whole text, while
        /// TxtComment_TextChanged rewrites only the part before the slash.
        /// </summary>
        public TextView LblMaxCommentLength { get; private set; }

        private TextView _lblQuestion;

        private TextView _lblAnswer;

        /// <summary>
        /// Replaced on every Update, so a like tap runs the command passed by the most recent bind.
        /// </summary>
        private RelayCommandAsync<FaqQuestion> _likeCommand;

        public FaqQuestionViewHolder(View itemView) : base(itemView)
        {
            RootView = itemView;
            LayoutQuestion = ItemView.FindViewById<View>(Resource.Id.layout_question);
            LayoutAnswer = ItemView.FindViewById<View>(Resource.Id.layout_answer);
            ImgExpand = ItemView.FindViewById<ImageView>(Resource.Id.imgExpand);
            Seperator = ItemView.FindViewById<View>(Resource.Id.seperator);

            _lblQuestion = itemView.FindViewById<TextView>(Resource.Id.lblQuestion);
            _lblAnswer = itemView.FindViewById<TextView>(Resource.Id.lblAnswer);

            // The helpful-answer prompt and the submit label do not depend on the item, so they
            // are set once here rather than in Update.
            var languageService = Resolver.Resolve<ILanguageService>();
            var lblHelpfulAnswerBody = itemView.FindViewById<TextView>(Resource.Id.lbl_helpful_answer_body);
            lblHelpfulAnswerBody.Text = languageService.GetResourceString(StringKey.FAQHelpfulAnswerBody);

            // === LIKE ===

            ImgLike = ItemView.FindViewById<ImageView>(Resource.Id.img_like);
            // A tap only ever moves a question from not liked to liked; on an already liked
            // question nothing happens. The selected icon and tint are applied before the command
            // is awaited, so the row looks liked at once; the next Update repaints it from
            // FaqQuestion.Liked.
            ImgLike.Click += async (sender, e) =>
            {
                if (Item == null)
                    return;
                if (!Item.FaqQuestion.Liked)
                {
                    ImgLike.SetImageResource(Resource.Drawable.like_selected);
                    ImgLike.SetImageTint(ImgLike.Context, Resource.Color.color_dark_blue);
                    await _likeCommand.Execute(Item.FaqQuestion);
                }
            };

            // === COMMENT ===
            ImgComment = ItemView.FindViewById<ImageView>(Resource.Id.img_comment);
            LayoutComment = ItemView.FindViewById<View>(Resource.Id.layout_comment);
            LblMaxCommentLength = ItemView.FindViewById<TextView>(Resource.Id.lbl_max_comment_lenght);
            TxtComment = ItemView.FindViewById<EditText>(Resource.Id.txt_comment);
            TxtComment.TextChanged += TxtComment_TextChanged;

            // === SUBMIT ===

            BtnComment = ItemView.FindViewById<RoundedButton>(Resource.Id.btn_comment);
            BtnComment.Text = languageService.GetResourceString(StringKey.SubmitButton);
        }

        /// <summary>
        /// Keeps the submit button disabled while the box is empty or whitespace, and refreshes the
        /// counter. It keeps everything from the first '/' of the current label and replaces what
        /// comes before it, so the label must already be in "count/max" form: "3/500" becomes
        /// "4/500" once a fourth character is typed.
        /// </summary>
        private void TxtComment_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            BtnComment.Enabled = !string.IsNullOrWhiteSpace(TxtComment.Text);
            var end = LblMaxCommentLength.Text.Substring(LblMaxCommentLength.Text.IndexOf('/'));
            LblMaxCommentLength.Text = TxtComment.Length().ToString() + end;
        }

        /// <summary>
        /// Call this on every bind; a null item is ignored and leaves the row as it was. Order
        /// matters here: the comment box is cleared before Item is replaced, so the old item can
        /// still be compared. The length filter is set before the counter is rebuilt from the
        /// current text length.
        /// </summary>
        public void Update(FaqItem item, RelayCommandAsync<FaqQuestion> likeCommand)
        {
            if (item == null)
                return;
                        
            // A different question starts with an empty comment box.
            if (Item != item && TxtComment.Length() > 0)
                TxtComment.Text = string.Empty;

            Item = item;
            _likeCommand = likeCommand;

            _lblQuestion.TextFormatted = SetQuestionText(item.FaqQuestion.QuestionText, item.FaqQuestion.IsNew);
            _lblAnswer.Text = item.FaqQuestion.CurrentAnswerText;

            // The comment box is kept when the same question is bound again, so the button state is
            // worked out again from whatever text is still in it.
            BtnComment.Enabled = !string.IsNullOrWhiteSpace(TxtComment.Text);

            SetCommentMaxLength(item.FaqQuestion.CommentMaxLength);
            // Example: a CommentMaxLength of 500 with 12 characters still in the box writes
            // "12/500".
            LblMaxCommentLength.Text = $"{TxtComment.Length()}/{item.FaqQuestion.CommentMaxLength}";

            // When expanded, the answer is shown, the separator hidden, the arrow points up and
            // the whole row takes the LargeDividers colour. When collapsed, each of these is
            // reversed and the plain background is restored.
            if (item.FaqQuestion.Expanded)
            {
                LayoutAnswer.Visibility = ViewStates.Visible;
                Seperator.Visibility = ViewStates.Gone;
                ImgExpand.SetImageResource(Resource.Drawable.arrow_up_big);

                var color = Resolver.Resolve<IColors>().LargeDividers;
                RootView.SetBackgroundColor(color.ConvertAppColorToAndroidColor());
            }
            else
            {
                LayoutAnswer.Visibility = ViewStates.Gone;
                Seperator.Visibility = ViewStates.Visible;
                ImgExpand.SetImageResource(Resource.Drawable.arrow_down_big);
                RootView.SetBackgroundColor(Util.GetColor(RootView.Context, Resource.Color.color_background));
            }

            // Both branches set icon and tint, because a recycled holder may still show the
            // previous question's state.
            if (item.FaqQuestion.Liked)
            {
                ImgLike.SetImageResource(Resource.Drawable.like_selected);
                ImgLike.SetImageTint(ImgLike.Context, Resource.Color.color_dark_blue);
            }
            else
            {
                ImgLike.SetImageResource(Resource.Drawable.like_unselected);
                ImgLike.SetImageTint(ImgLike.Context, Resource.Color.color_black_detail);
            }

            if (item.FaqQuestion.CommentExpanded)
            {
                LayoutComment.Visibility = ViewStates.Visible;
                ImgComment.SetImageResource(Resource.Drawable.comment_selected);
                ImgComment.SetImageTint(ImgComment.Context, Resource.Color.color_dark_blue);
            }
            else
            {
                LayoutComment.Visibility = ViewStates.Gone;
                ImgComment.SetImageResource(Resource.Drawable.comment_unselected);
                ImgComment.SetImageTint(ImgComment.Context, Resource.Color.color_black_detail);
            }
        }

        /// <summary>
        /// Returns the question as a span. When isNew is set, the localized "new" label is
        /// uppercased and appended after two spaces, and only the label is covered by
        /// RoundedBackgroundSpan. Example: "Why?" with label "New" becomes "Why?  NEW" (9
        /// characters); start = 9 - 5 + 2 = 6, so the span covers 6 to 9, "NEW", and the two spaces
        /// stay plain.
        /// </summary>
        private SpannableString SetQuestionText(string question, bool isNew)
        {
            var newQuestion = new SpannableString(question);
            if (isNew)
            {
                var languageService = Resolver.Resolve<ILanguageService>();
                string newButtonText = languageService.GetResourceString(StringKey.NewButton);
                newButtonText = "  " + newButtonText;

                question += newButtonText.ToUpper();
                newQuestion = new SpannableString(question);
                var start = (question.Length - newButtonText.Length)  + 2;
                newQuestion.SetSpan(new RoundedBackgroundSpan(), start, question.Length, SpanTypes.ExclusiveExclusive);
            }
            return newQuestion;
        }

        /// <summary>
        /// Removes any existing length filters before adding the new one, so limits from earlier
        /// binds do not pile up; filters of other kinds on the box are kept.
        /// </summary>
        private void SetCommentMaxLength(int maxLength)
        {
            var myFilters = TxtComment.GetFilters().ToList();
            myFilters.RemoveAll(filter => filter is InputFilterLengthFilter);
            myFilters.Add(new InputFilterLengthFilter(maxLength));
            TxtComment.SetFilters(myFilters.ToArray());
        }

        /// <summary>
        /// Draws its text as a tag: a rounded rectangle in the TagBackground colour, with the text
        /// in TagText colour at the font_size_small1 size and the Util.GetFont(true) typeface.
        /// Colours, font and size are resolved once, when each span instance is created.
        /// </summary>
        private class RoundedBackgroundSpan : ReplacementSpan
        {
            private readonly IColors _colors;
            private readonly Android.Graphics.Typeface _font;

            private readonly int _textSize;

            public RoundedBackgroundSpan()
            {
                _colors = Resolver.Resolve<IColors>();
                _font = Util.GetFont(true);
                _textSize = Util.GetDimension(Resource.Dimension.font_size_small1);
            }

            public override void Draw(
                Android.Graphics.Canvas canvas,
                Java.Lang.ICharSequence? text,
                int start,
                int end,
                float x,
                int top,
                int y,
                int bottom,
                Android.Graphics.Paint? paint)
            {
                // Size, font and colours are set on the paint passed in before measuring, so the
                // rectangle width follows the tag font rather than the question font.
                paint.TextSize = _textSize;
                paint.SetTypeface(_font);

                int padding = Util.DpToPx(8);
                float width = MeasureText(paint, text, start, end);
                // The rectangle fills the line from top to bottom and is one padding wider than
                // the text on each side; the text starts one padding in from x.
                var rect = new Android.Graphics.RectF(x, top, x + 2 * padding + width, bottom);
                paint.Color = _colors.TagBackground.ConvertAppColorToAndroidColor();
                canvas.DrawRoundRect(rect, Util.DpToPx(4), Util.DpToPx(4), paint);
                paint.Color = _colors.TagText.ConvertAppColorToAndroidColor();
                var bounds = new Android.Graphics.Rect();
                paint.GetTextBounds(text.ToString(), start, end, bounds);
                // The baseline sits half the text's bound height below the rectangle's centre,
                // which centres the glyphs vertically.
                canvas.DrawText(text, start, end, x + padding, rect.CenterY() + bounds.Height() / 2, paint);
            }


            /// <summary>
            /// Reports the width measured with the paint as passed in, rounded to whole pixels. fm
            /// is left untouched, so the span does not change the line height.
            /// </summary>
            public override int GetSize(Android.Graphics.Paint? paint, Java.Lang.ICharSequence? text, int start, int end, Android.Graphics.Paint.FontMetricsInt fm)
            {
                return Java.Lang.Math.Round(MeasureText(paint, text, start, end));
            }

            private float MeasureText(Android.Graphics.Paint? paint, Java.Lang.ICharSequence? text, int start, int end)
            {
                return paint.MeasureText(text, start, end);
            }
        }
    }
}
