/*
 * Tests pin down the input rules that the sign-up payload and the product-setup states enforce,
 * each through the same validatable properties the screens bind to. Field tests set a value and
 * read IsValid. The state tests call Execute and compare the returned StateStatus: NoChange keeps
 * the user on the step, and NextState moves on.
 */
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using Xunit;

namespace WellbeingMobile.Tests.Core
{
    // P7: input rules as the screens compose them (ValidatableProperty + ValidationRuleFactory).
    public class ValidationTests
    {
        [Fact]
        public void SignUp_IsValidOnlyOnceNameEmailAndPasswordAre()
        {
            var signUp = new RegisterUserPayload();
            // A fresh payload starts with every field invalid, so its empty values already fail
            // their rules.
            Assert.False(signUp.Name.IsValid || signUp.Email.IsValid || signUp.Password.IsValid);

            signUp.Name.Value = "Anna";
            signUp.Email.Value = "anna@example.com";
            signUp.Password.Value = "Wellbeing1!";

            Assert.True(signUp.Name.IsValid && signUp.Email.IsValid && signUp.Password.IsValid);
        }

        /// <summary>
        /// Only the well-formed address passes; a bare word and whitespace-only input both fail.
        /// </summary>
        [Theory]
        [InlineData("a@b.se", true)]
        [InlineData("foo", false)]
        [InlineData("   ", false)]
        public void Email_MustBeAnAddress(string email, bool valid) => Assert.Equal(valid, new RegisterUserPayload { Email = { Value = email } }.Email.IsValid);

        /// <summary>
        /// Seven versus eight characters pins the lower bound exactly.
        /// </summary>
        [Theory]
        [InlineData("1234567", false)]
        [InlineData("12345678", true)]
        public void Password_NeedsAtLeastEightCharacters(string password, bool valid) => Assert.Equal(valid, new RegisterUserPayload { Password = { Value = password } }.Password.IsValid);

        /// <summary>
        /// "Living room 123" is exactly 15 characters and passes; one more digit makes 16 and
        /// fails, and a blank name fails too.
        /// </summary>
        [Theory]
        [InlineData("Living room 123", true)]
        [InlineData("Living room 1234", false)]
        [InlineData("  ", false)]
        public void Name_IsMandatoryAndAtMostFifteenCharacters(string name, bool valid) => Assert.Equal(valid, new RegisterUserPayload { Name = { Value = name } }.Name.IsValid);

        [Fact]
        public async Task ProductId_WithALeadingZeroKeepsTheUserOnTheScreen()
        {
            // An invalid id never reaches the cloud lookup, so no cloud service is given.
            var state = new GetProductIdState(null);
            NotificationToUser notification = null;
            // The handler keeps the notification raised during Execute so that its type can be
            // checked afterwards.
            state.NotificationToUser += (sender, e) => notification = e;
            state.ApplianceIdValidatableProperty.Value = "050011384934000295087076";

            Assert.Equal(StateStatus.NoChange, await state.Execute());
            Assert.Equal(NotificationType.InvalidProperty, notification?.Type);
        }

        /// <summary>
        /// Each failing case differs from the valid id by a single change: 23 digits, 25 digits, or
        /// a letter in the last place.
        /// </summary>
        [Theory]
        [InlineData("950011384934000295087076", true)]
        [InlineData("95001138493400029508707", false)]
        [InlineData("9500113849340002950870761", false)]
        [InlineData("95001138493400029508707A", false)]
        public void ProductId_IsTwentyFourDigitsStartingOneToNine(string id, bool valid) =>
            Assert.Equal(valid, new GetProductIdState(null) { ApplianceIdValidatableProperty = { Value = id } }.ApplianceIdCorrect);

        /// <summary>
        /// Empty and whitespace-only passwords both keep the step; a single non-blank character is
        /// enough to reach NextState.
        /// </summary>
        [Theory]
        [InlineData("", StateStatus.NoChange)]
        [InlineData("   ", StateStatus.NoChange)]
        [InlineData("x", StateStatus.NextState)]
        public async Task WiFiPassword_MustNotBeBlank(string password, StateStatus expected) =>
            Assert.Equal(expected, await new AskUserForWiFiPasswordState { WiFiPassword = { Value = password } }.Execute());
    }
}
