using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using Xunit;

namespace WellbeingMobile.Tests.Cloud
{
    /// <summary>
    /// The user's jobs run end to end: the app's real view models and cloud services against the
    /// cloud stand-in.
    /// </summary>
    [Collection(CloudCollection.Name)]
    public class CloudJobTests
    {
        private const string PureA9 = "950011384934000295087076";
        private const string PureA7 = "950011524034000312345601";
        private const string Robot = "900277479938001234567890";

        [Fact]
        public async Task Signing_in_opens_the_bottom_navigation()
        {
            using var app = new TestApp();
            var login = app.Resolve<ILoginViewModel>();
            login.Email.Value = TestApp.Email;
            login.Password.Value = TestApp.Password;

            Assert.True(login.LoginCommandEnabled);
            // Awaiting Execute waits for the sign-in work itself, not only for the command to be
            // started.
            await login.LoginCommand.Execute();

            Assert.True(login.LoginSuccess);
            // The navigation is waited for rather than asserted at once, so it may follow
            // LoginSuccess a little later.
            await TestApp.WaitFor(() => app.Navigation.Called("NavigateTo", typeof(IBottomNavigationViewModel)), "the bottom navigation");
        }

        [Fact]
        public async Task A_wrong_password_is_reported_as_invalid_credentials()
        {
            using var app = new TestApp();
            var login = app.Resolve<ILoginViewModel>();
            var notes = new List<NotificationToUser>();
            login.NotificationToUser += (sender, note) => notes.Add(note);
            login.Email.Value = TestApp.Email;
            login.Password.Value = "NotThePassword1";

            await login.LoginCommand.Execute();

            // Assert.Single fails on zero or on several notifications, so the error must be
            // reported exactly once.
            var note = Assert.Single(notes);
            Assert.Equal(NotificationType.Error, note.Type);
            Assert.Equal(StringKey.ErrorInvalidEmailOrPassword, note.Message);
            Assert.False(login.LoginSuccess);
            Assert.False(login.IsConnectingToServer);
            // Called without a view model type matches any NavigateTo, so no screen change of any
            // kind may happen.
            Assert.False(app.Navigation.Called("NavigateTo"));
        }

        [Fact]
        public async Task The_appliance_list_has_one_view_model_per_appliance()
        {
            using var app = new TestApp();
            await app.SignIn();
            var appliances = app.Resolve<IApplianceStateService>();

            Assert.True(await appliances.FetchAppliances(true, true));

            // Keyed by id string; ToDictionary would throw on a duplicate id, so the count of 3
            // also rules out repeats.
            var list = appliances.Appliances.ToDictionary(a => a.ItemId.ToString());
            Assert.Equal(3, list.Count);
            // IsAssignableFrom both checks the view model's kind and returns it typed, so its name
            // can be read.
            Assert.Equal("Living room air", Assert.IsAssignableFrom<IPureA9ViewModel>(list[PureA9]).ApplianceName);
            Assert.IsAssignableFrom<IPureA7ViewModel>(list[PureA7]);
            Assert.Equal("Robbie", Assert.IsAssignableFrom<IRobotViewModel>(list[Robot]).ApplianceName);
        }

        [Fact]
        public async Task Turning_the_fan_speed_up_reaches_the_purifier()
        {
            using var app = new TestApp();
            await app.SignIn();
            var appliances = app.Resolve<IApplianceStateService>();
            Assert.True(await appliances.FetchAppliances(true, true));
            var purifier = appliances.GetAppliance<IPureA9ViewModel>(ApplianceID.FromString(PureA9));
            var faster = (int)(await app.Reported(PureA9))["Fanspeed"] + 1;
            Assert.InRange(faster, purifier.MinFanSpeed, purifier.MaxFanSpeed);

            await purifier.SetFanSpeedCommand.Execute(faster);

            Assert.Equal(faster, (int)(await app.Reported(PureA9))["Fanspeed"]);
            await TestApp.WaitFor(() => purifier.FanSpeed == faster, "the purifier view model to show the new speed");
        }

        [Fact]
        public async Task Starting_and_pausing_a_clean_reaches_the_robot()
        {
            using var app = new TestApp();
            await app.SignIn();
            var appliances = app.Resolve<IApplianceStateService>();
            Assert.True(await appliances.FetchAppliances(true, true));
            var detail = app.Resolve<IRobotDetailViewModel>();
            var payloadId = Guid.NewGuid();
            // Stores the id payload and calls InitWithPayload directly, as navigation would,
            // without a fragment; the NotNull shows the view model found the robot from that id.
            app.Resolve<IPayloads>().Add(payloadId, new ApplianceIdPayload { ApplianceID = ApplianceID.FromString(Robot) });
            detail.InitWithPayload(payloadId);
            Assert.NotNull(detail.Appliance);

            await detail.StartRobotCommand.Execute();
            Assert.Equal("Cleaning", (string)(await app.Reported(Robot))["robotStatus"]);

            await detail.PauseRobotCommand.Execute();
            Assert.Equal("PausedCleaning", (string)(await app.Reported(Robot))["robotStatus"]);
            await TestApp.WaitFor(() => detail.Appliance.State == RobotState.Paused, "the robot view model to show the pause");

            // Home again, as the screen tests that share the stand-in expect to find it.
            await detail.CancelRobotCommand.Execute();
            Assert.Equal("Return", (string)(await app.Reported(Robot))["robotStatus"]);
        }
    }
}
