/*
 * Collects an email address twice during registration and copies both values into the shared
 * registration payload before moving on to the password step. Every edit to either field runs
 * CheckEmail, which sets per-field error texts from the language service. Each edit also raises
 * NextButtonEnabled, which needs both fields valid and equal. Cancel returns to the landing
 * screen, Prev goes back one step, and Dispose blanks both fields.
 */
using System;
using System.Linq.Expressions;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class RegisterUserEmailViewModel : WellbeingBaseViewModel, IRegisterUserEmailViewModel
    {
        private readonly ILanguageService _languageService;
        /// <summary>
        /// Holds values gathered across the registration steps; Next writes both email fields into
        /// it.
        /// </summary>
        private readonly IRegisterUserPayload _registerUserPayload;
        private string _emailErrorString;
        private string _emailConfirmErrorString;

        public RegisterUserEmailViewModel(IWellbeingNavigation navigation, ILanguageService languageService, IRegisterUserPayload registerUserPayload)
            : base(navigation)
        {
            FriendlyName = "Register User Email";
            _languageService = languageService;
            _registerUserPayload = registerUserPayload;
            Email = new ValidatableProperty<string>(
                String.Empty,
                ValidationRuleFactory.StringMandatoryValidationRule,
                ValidationRuleFactory.EmailValidationRule);
            // Each edit re-checks both fields, since a change to one can make the mismatch message
            // on the other appear or disappear.
            Email.ValueChangedListener = delegate
            {
                CheckEmail();
                NotifyPropertyChanged(nameof(Email));
                NotifyPropertyChanged(nameof(NextButtonEnabled));
            };

            EmailConfirm = new ValidatableProperty<string>(
                String.Empty,
                ValidationRuleFactory.StringMandatoryValidationRule,
                ValidationRuleFactory.EmailValidationRule);
            EmailConfirm.ValueChangedListener = delegate
            {
                CheckEmail();
                NotifyPropertyChanged(nameof(EmailConfirm));
                NotifyPropertyChanged(nameof(NextButtonEnabled));
            };

            CancelCommand = new RelayCommand(() =>
            {
                navigation?.NavigateBack<ILandingViewModel>();
            });

            PrevCommand = new RelayCommand(() =>
            {
                navigation?.NavigateBack();
            });

            NextCommand = new RelayCommand(() =>
            {
                // Checked again here, so nothing is copied unless both emails are valid and equal.
                if (!NextButtonEnabled)
                    return;
                _registerUserPayload.Email.Value = Email.Value;
                _registerUserPayload.EmailConfirm.Value = EmailConfirm.Value;
                navigation.NavigateTo<IRegisterUserPasswordViewModel>();
            });
        }

        public ValidatableProperty<string> Email { get; }
        public ValidatableProperty<string> EmailConfirm { get; }

        public string EmailErrorString
        {
            get => _emailErrorString;
            private set
            {
                _emailErrorString = value;
                NotifyPropertyChanged(nameof(EmailErrorString));
            }
        }
        public string EmailConfirmErrorString
        {
            get => _emailConfirmErrorString;
            private set
            {
                _emailConfirmErrorString = value;
                NotifyPropertyChanged(nameof(EmailConfirmErrorString));
            }
        }

        public bool NextButtonEnabled => Email.IsValid && EmailConfirm.IsValid && Email.Value.Equals(EmailConfirm.Value);

        public RelayCommand CancelCommand { get; }
        public RelayCommand NextCommand { get; }
        public RelayCommand PrevCommand { get; }

        /// <summary>
        /// Resets both fields to empty text.
        /// </summary>
        public void Dispose()
        {
            if (Email != null)
            {
                Email.Value = String.Empty;
            }

            if (EmailConfirm != null)
            {
                EmailConfirm.Value = String.Empty;
            }
        }

        /// <summary>
        /// When both fields pass validation, only the confirm field can get a message: the mismatch
        /// warning. Otherwise each invalid field gets the invalid-email warning unless it is blank.
        /// For example, an Email of abc with an empty confirm field gives Email the warning and
        /// gives the confirm field no text.
        /// </summary>
        private void CheckEmail()
        {
            if (Email.IsValid && EmailConfirm.IsValid)
            {
                if (Email.Value.Equals(EmailConfirm.Value) ==true)
                {
                    EmailErrorString = "";
                    EmailConfirmErrorString = "";
                }
                else
                {
                    EmailErrorString = "";
                    EmailConfirmErrorString = _languageService.GetResourceString(StringKey.LoginEmailDoNotMatchWarning);
                }
                    
            }

            else
            {
                if (!Email.IsValid)
                {
                    // Blank input shows no message, so an untouched field stays quiet.
                    if (String.IsNullOrWhiteSpace(Email.Value))
                    {
                        EmailErrorString = "";
                    }
                    else
                    {
                        EmailErrorString = _languageService.GetResourceString(StringKey.LoginInvalidEmailWarning);
                    }
                }
                else
                {
                    EmailErrorString = "";
                }

                if (!EmailConfirm.IsValid)
                {
                    if (String.IsNullOrWhiteSpace(EmailConfirm.Value))
                    {
                        EmailConfirmErrorString = "";
                    }
                    else
                    {
                        EmailConfirmErrorString = _languageService.GetResourceString(StringKey.LoginInvalidEmailWarning);
                    }
                }
            }
        }
    }
}
