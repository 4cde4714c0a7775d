/*
 * Provides one StateMachineConfiguration per product kind. Each method takes an optional start
 * view model Type, which defaults to null when the caller omits it.
 */
using System;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    [Preserve(AllMembers = true)]
    public interface IStateConfigurations
    {
        StateMachineConfiguration GetHimalayaConfiguration(Type startViewModel = null);
        StateMachineConfiguration GetRobotConfiguration(Type startViewModel = null);
        StateMachineConfiguration GetAspenConfiguration(Type startViewModel = null);
    }
}
