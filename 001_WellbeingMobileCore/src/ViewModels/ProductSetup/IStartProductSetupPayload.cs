/*
 * Payload carrying a Type and a StateMachineConfiguration, both settable so the sender can fill
 * them in.
 */
using System;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    [Preserve(AllMembers = true)]
    public interface IStartProductSetupPayload : IPayload
    {
        Type RefererType { get; set; }
        StateMachineConfiguration Configuration { get; set; }
    }
}
