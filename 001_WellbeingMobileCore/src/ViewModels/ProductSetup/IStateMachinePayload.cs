/*
 * Declares a separate payload interface with the same two settable members as
 * IStartProductSetupPayload: a Type and a StateMachineConfiguration.
 */
using System;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    [Preserve(AllMembers = true)]
    public interface IStateMachinePayload : IPayload
    {
        Type RefererType { get; set; }
        StateMachineConfiguration Configuration { get; set; }
    }
}
