/*
 * One FAQ question with its answer as read from JSON, plus screen state that is kept out of
 * serialization. The save state, the like flag and the comment-expanded flag raise PropertyChanged
 * on every set, even when the value is unchanged, so bound views refresh each time; only code in
 * the same assembly can set the save state and the like flag.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.FAQ
{
    public class FaqQuestion : INotifyPropertyChanged
    {
        private FaqSaveCommentStates _saveCommentState;
        private bool _liked;
        private bool _commentExpanded;

        public FaqQuestion()
        {
            // Starts in the Idle state; this set already raises PropertyChanged, but no handler
            // can be attached yet.
            SaveCommentState = FaqSaveCommentStates.Idle;
        }

        public int Id { get; set; }

        [JsonIgnore]
        public bool Expanded { get; set; }

        public string QuestionText { get; set; }

        public string CurrentAnswerText { set; get; }

        [JsonIgnore]
        public FaqSaveCommentStates SaveCommentState
        {
            get => _saveCommentState;
            internal set
            {
                _saveCommentState = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SaveCommentState)));
            }
        }

        [JsonIgnore]
        public bool Liked
        {
            get => _liked;
            internal set
            {
                _liked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Liked)));
            }
        }

        [JsonIgnore]
        public bool CommentExpanded
        {
            get => _commentExpanded;
            set
            {
                _commentExpanded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CommentExpanded)));
            }
        }

        [JsonIgnore]
        public string Comment { get; set; }

        /// <summary>
        /// Fixed value 560 for the comment length limit, not read from JSON.
        /// </summary>
        [JsonIgnore]
        public int CommentMaxLength { get => 560; }

        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Compares against the current time on every read: created ten days ago gives true,
        /// fifteen days ago false. DateTime comparison ignores Kind, so the result is right only
        /// when CreatedAt holds a UTC time.
        /// </summary>
        [JsonIgnore]
        public bool IsNew => DateTime.UtcNow.AddDays(-14) < CreatedAt;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
