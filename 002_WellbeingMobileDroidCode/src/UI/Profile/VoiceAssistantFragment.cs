/*
 * Shows the voice assistant help screen: localized texts, a button that runs the view model's
 * GoogleHomeCommand, and a list of example commands that does not scroll. SetUpUI fills the labels
 * and creates the list adapter after the view is inflated. Later GoogleAssistantCommands changes
 * push the new list into that adapter.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Profile;
using WellbeingMobile.Droid.Code.Common.UI;
using Object = Java.Lang.Object;

namespace WellbeingMobile.Droid.Code.UI.Profile
{
    public class VoiceAssistantFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IVoiceAssistantViewModel>
    {
        #region Private fields
        RecyclerView _recyclerView;
        VoiceAssistantCommandAdapter _adapter;
        #endregion

        #region Life Cycle
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_voice_assistant, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(ViewModel.GoogleAssistantCommands):
                    // _adapter is created only in SetUpUI, so a change that arrives before the
                    // view exists is skipped by the null-conditional call.
                    _adapter?.Update(ViewModel.GoogleAssistantCommands);
                    break;
            }
        }
        #endregion

        #region Methods
        void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.GoogleAssistantHeader), 0);
            View.FindViewById<TextView>(Resource.Id.lbl_description).Text =
                LanguageService.GetResourceString(StringKey.GoogleAssistantDescription);
            View.FindViewById<TextView>(Resource.Id.lbl_tryTheseCommands).Text =
                LanguageService.GetResourceString(StringKey.GoogleAssistantExamplesHeader);
            View.FindViewById<TextView>(Resource.Id.lbl_tryTheseCommandsDesc).Text =
                LanguageService.GetResourceString(StringKey.GoogleAssistantExamplesBody);
            View.FindViewById<TextView>(Resource.Id.lbl_oKGoogle).Text =
                LanguageService.GetResourceString(StringKey.GoogleAssistantOkGoogleHeader);
            var googleHomeButton = View.FindViewById<TextView>(Resource.Id.btn_googleHome);
            googleHomeButton.Text = LanguageService.GetResourceString(StringKey.ButtonGoogleHome);
            // The guard stops a second Click handler from being added if SetUpUI runs again on the
            // same button.
            if (!googleHomeButton.HasOnClickListeners)
            {
                googleHomeButton.Click += (sender, e) =>
                {
                    ViewModel?.GoogleHomeCommand?.Execute();
                };
            }            

            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.rcl_vaCommands);
            // With this layout manager and nested scrolling turned off, the RecyclerView itself
            // does not scroll vertically.
            _recyclerView.SetLayoutManager(new VoiceAssistantLinearLayoutManager(View.Context));
            _recyclerView.NestedScrollingEnabled = false;
            // A new adapter starts with no commands, so the list stays empty until
            // GoogleAssistantCommands raises a change.
            _adapter = new VoiceAssistantCommandAdapter();
            _recyclerView?.SetAdapter(_adapter);
        }
        #endregion
    }
    
    /// <summary>
    /// Linear layout manager fixed to vertical orientation; its CanScrollVertically always returns
    /// false.
    /// </summary>
    class VoiceAssistantLinearLayoutManager : LinearLayoutManager
    {
        public VoiceAssistantLinearLayoutManager(Context context) : base(context)
        {
            Orientation = Vertical;
        }

        public override bool CanScrollVertically() => false;
    }

    /// <summary>
    /// Adapter over a plain list of command strings, one row per string.
    /// </summary>
    public class VoiceAssistantCommandAdapter : RecyclerView.Adapter
    {
        #region Private Fields
        /// <summary>
        /// Null until the first Update, and ItemCount reports 0 in that case.
        /// </summary>
        List<string> _commands;
        #endregion

        #region Constructors
        public VoiceAssistantCommandAdapter()
        {
        }
        #endregion

        #region RecyclerView.Adapter
        public override int ItemCount => _commands?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView =
                LayoutInflater.From(parent.Context)
                              .Inflate(Resource.Layout.vh_voice_assistant_command, parent, false);
            
            return new CommandViewHolder(itemView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is CommandViewHolder vh)
            {
                // Rows are bound only for positions below ItemCount, so _commands is non-null
                // whenever this runs.
                vh.Update(_commands[position]);
            }
        }
        #endregion

        #region Methods
        public void Update(List<string> commands)
        {
            // Stores the caller's list by reference and redraws every row. Passing null empties
            // the list.
            _commands = commands;
            NotifyDataSetChanged();
        }
        #endregion
    }

    class CommandViewHolder : RecyclerView.ViewHolder
    {
        #region Private fields
        readonly TextView _commandTextView;
        #endregion

        #region Constructors
        public CommandViewHolder(View itemView) : base(itemView)
        {
            _commandTextView = itemView.FindViewById<TextView>(Resource.Id.lbl_command);
        }
        #endregion

        #region Methods
        public void Update(string command)
        {
            // A null command leaves the label's existing text unchanged.
            if (command == null) { return; }
            _commandTextView.Text = command;
        }
        #endregion
    }
}
