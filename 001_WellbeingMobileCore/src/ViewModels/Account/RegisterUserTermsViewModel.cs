/*
 * Runs the terms and privacy consent screen. It is used during registration and also for an
 * existing user whose ChangeLocalePayload has ShouldAgreeToTC set. Shared services decide per
 * country code whether the two APAC checkboxes are required, and AgreeButtonEnabled needs both
 * ticked or no requirement. Agree either marks the locale payload as agreed and returns it, or
 * writes marketing consent and the privacy URL into the registration payload and moves on. US and
 * Brazil first open an extra screen, whose callbacks pass Exit or Done on. OnActivated fetches the
 * privacy document URL that Agree records.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.Account
{
    [SuppressMessage("Microsoft.Usage", "CA1801")]
    [SuppressMessage("Microsoft.Naming", "CA1724", Justification = "api defined")]
    public class RegisterUserTermsViewModel : WellbeingBaseViewModel, IRegisterUserTermsViewModel
    {
        #region FIELDS

        private readonly IRegisterUserPayload _registerUserPayload;
        private readonly ISharedServices _sharedServices;
        private readonly IPlatformService _platformService;

        private string _privacyPolicyDocUrl;
        private ChangeLocalePayload _payload;

        private bool _acceptMarketingFlag;
        private bool _isNewUser;

        #endregion

        #region PUBLIC PROPERTIES

        public bool AcceptMarketingFlag
        {
            get => _acceptMarketingFlag;
            set
            {
                _acceptMarketingFlag = value;
                NotifyPropertyChanged(nameof(AcceptMarketingFlag));
            }
        }

        public bool HasTCFlag
        {
            get
            {
                // The country is lowercased first, and it is null when no payload is loaded.
                // Shared services decide from it whether consent is required.
                var selectedCountry = _payload?.SelectedCountryCode?.ToLowerInvariant();
                return _sharedServices.ShouldAgreeToTermsAndConditions(selectedCountry);
            }
        }

        public bool IsNewUser
        {
            get => _isNewUser;
            set
            {
                _isNewUser = value;
                NotifyPropertyChanged(nameof(IsNewUser));
            }
        }

        /// <summary>
        /// A bool property whose ValidationListener returns its own Value, so it counts as valid
        /// only while ticked.
        /// </summary>
        public ValidatableProperty<bool> AcceptApacTCFlag { get; private set; }

        public ValidatableProperty<bool> AcceptApacPrivacyPolicyFlag { get; private set; }

        /// <summary>
        /// Builds a string key from a prefix and the upper-cased country. For example, "de" becomes
        /// "PrivacyAndTerms_LocalCorp_DE". It requires _payload to be set.
        /// </summary>
        public StringKey LocalCompanyName => StringKey.Parse("PrivacyAndTerms_LocalCorp_" + _payload.SelectedCountryCode?.ToUpperInvariant());

        /// <summary>
        /// True when both boxes are ticked, or when the country needs no consent at all, whatever
        /// the boxes show.
        /// </summary>
        public bool AgreeButtonEnabled =>
                (AcceptApacTCFlag.IsValid && AcceptApacPrivacyPolicyFlag.IsValid) ||
                !HasTCFlag;
        private bool IsUsa => _payload?.SelectedCountryCode?.ToLowerInvariant() == "us";
        public bool IsBrazil => _payload?.SelectedCountryCode?.ToLowerInvariant() == "br";

        #endregion

        #region COMMANDS

        public RelayCommand ReadLegalCommand { get; }

        public RelayCommandAsync ReadPrivacyCommand { get; }

        public RelayCommand ExitCommand { get; }

        public RelayCommand AgreeCommand { get; }

        public RelayCommand PrevCommand { get; }

        #endregion

        #region CONSTRUCTOR

        public RegisterUserTermsViewModel(IWellbeingNavigation navigation, IRegisterUserPayload registerUserPayload, ISharedServices sharedServices, IPlatformService platformService)
            : base(navigation)
        {
            FriendlyName = "Register User Terms And Conditions";

            _registerUserPayload = registerUserPayload;
            _sharedServices = sharedServices;
            _platformService = platformService;

            // Both flags start unticked, so Agree stays disabled until both are ticked for
            // countries that need consent. Each change refreshes AgreeButtonEnabled.
            AcceptApacTCFlag = new ValidatableProperty<bool>(false);
            AcceptApacTCFlag.ValidationListener = () => AcceptApacTCFlag.Value;
            AcceptApacTCFlag.ValueChangedListener = () =>
            {
                NotifyPropertyChanged(nameof(AcceptApacTCFlag));
                NotifyPropertyChanged(nameof(AgreeButtonEnabled));
            };

            AcceptApacPrivacyPolicyFlag = new ValidatableProperty<bool>(false);
            AcceptApacPrivacyPolicyFlag.ValidationListener = () => AcceptApacPrivacyPolicyFlag.Value;
            AcceptApacPrivacyPolicyFlag.ValueChangedListener = () =>
            {
                NotifyPropertyChanged(nameof(AcceptApacPrivacyPolicyFlag));
                NotifyPropertyChanged(nameof(AgreeButtonEnabled));
            };

            ReadLegalCommand = new RelayCommand(() =>
            {
                var code = _payload.SelectedCountryCode;
                sharedServices.TermsAndConditionsCommand.Execute(code);
            });

            ReadPrivacyCommand = new RelayCommandAsync(async () =>
            {
                var code = _payload.SelectedCountryCode;
                await sharedServices.PrivacyPolicyCommand.Execute(code);
            }, false);

            // In the locale-change flow, going back returns the payload with HasAgreedToTC false
            // so the caller sees a refusal. Otherwise it is a plain back.
            PrevCommand = new RelayCommand(() =>
            {
                if (_payload != null && _payload.ShouldAgreeToTC)
                {
                    _payload.HasAgreedToTC = false;
                    NavigateBack(_payload);
                }
                else
                    Navigation?.NavigateBack();
            });

            // Same refusal result as Prev for the locale-change flow. During registration it
            // leaves the flow for the landing view.
            ExitCommand = new RelayCommand(() =>
            {
                if (_payload != null && _payload.ShouldAgreeToTC)
                {
                    _payload.HasAgreedToTC = false;
                    NavigateBack(_payload);
                }
                else
                    navigation.NavigateBack<ILandingViewModel>();
            });

            AgreeCommand = new RelayCommand(() =>
            {
                // Repeats the AgreeButtonEnabled test, so the command does nothing if it is run
                // while consent is still missing.
                if (HasTCFlag && (!AcceptApacTCFlag.IsValid || !AcceptApacPrivacyPolicyFlag.IsValid))
                {
                    return;
                }

                // Locale-change path. The payload is marked agreed first. US and Brazil go to
                // their extra screen and return the payload through the callbacks, and other
                // countries return it at once.
                if (_payload != null && _payload.ShouldAgreeToTC)
                {
                    _payload.HasAgreedToTC = true;
                    if (IsUsa)
                        Navigation.NavigateTo<IRegisterUserTermsUsaViewModel>(_payload, UsaTerms_Callback, false);
                    else if (IsBrazil)
                    {
                        Navigation.NavigateTo<IRegisterUserCookiesBrazilViewModel>(_payload, CookiePolicy_Callback, false);
                    }
                    else
                        NavigateBack(_payload);
                }
                else
                {
                    // Registration path. The privacy URL is recorded only when consent applied,
                    // and is empty otherwise.
                    _registerUserPayload.AcceptMarketingFlag = AcceptMarketingFlag;
                    _registerUserPayload.AcceptedPrivacyPolicyDocumentUrl = HasTCFlag ? _privacyPolicyDocUrl : string.Empty;
                    // The checks run in order: US, Brazil, new user, then CustomAction. If none
                    // matches, Agree does nothing.
                    if (IsUsa)
                        Navigation.NavigateTo<IRegisterUserTermsUsaViewModel>(_payload, UsaTerms_Callback, false);
                    else if (IsBrazil)
                    {
                        Navigation.NavigateTo<IRegisterUserCookiesBrazilViewModel>(_payload, CookiePolicy_Callback, false);
                    }
                    else if (IsNewUser)
                        navigation.NavigateTo<IRegisterUserNameViewModel>();
                    else if (_payload?.CustomAction != null)
                    {
                        _payload?.CustomAction();
                    }
                }
            });
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// A payload for an existing user first runs Dispose, which clears the ticks and marketing
        /// flag. A new user re-entering the screen keeps the earlier ticks.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var temp = LoadPayload<ChangeLocalePayload>(payloadId);
            if (null == temp)
            {
                return;
            }

            if (!temp.IsNewUser)
            {
                Dispose();
            }

            _payload = temp;
            IsNewUser = _payload.IsNewUser;
        }

        /// <summary>
        /// Fetches the privacy URL on each activation when consent applies, for AgreeCommand to
        /// copy into the registration payload. Otherwise the URL is cleared.
        /// </summary>
        public override async void OnActivated()
        {
            base.OnActivated();

            if (HasTCFlag)
            {
                var code = _payload.SelectedCountryCode;
                _privacyPolicyDocUrl = await _sharedServices?.GetLegalDocumentUrl(code, LegalDocumentType.DataPrivacy);
            }
            else
            {
                _privacyPolicyDocUrl = string.Empty;
            }
        }

        /// <summary>
        /// Resets the screen state and releases nothing. It clears _payload, so commands that read
        /// the country need InitWithPayload to run again.
        /// </summary>
        public void Dispose()
        {
            _payload = null;
            AcceptMarketingFlag = false;
            if (AcceptApacTCFlag != null)
            {
                AcceptApacTCFlag.Value = false;
            }
            if (AcceptApacPrivacyPolicyFlag != null)
            {
                AcceptApacPrivacyPolicyFlag.Value = false;
            }
        }

        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// ShouldExit runs this screen's ExitCommand, and Done returns _payload to the caller. Each
        /// is checked on its own. For new users the US screen moves forward by itself and returns
        /// no result.
        /// </summary>
        private async void UsaTerms_Callback(Guid payloadId)
        {
            RegisterUserTermsUsaPayload payload = LoadPayload<RegisterUserTermsUsaPayload>(payloadId);
            if (payload == null)
                return;

            if (payload.ShouldExit)
                ExitCommand.Execute();
            if (payload.Done)
                NavigateBack(_payload);
        }
        /// <summary>
        /// Same relay as the US callback, for the Brazil cookies screen and its
        /// RegisterUserCookiesBraziPayload.
        /// </summary>
        private async void CookiePolicy_Callback(Guid payloadId)
        {
            RegisterUserCookiesBraziPayload payload = LoadPayload<RegisterUserCookiesBraziPayload>(payloadId);
            if (payload == null)
                return;

            if (payload.ShouldExit)
                ExitCommand.Execute();
            if (payload.Done)
                NavigateBack(_payload);
        }
        #endregion
    }
}
