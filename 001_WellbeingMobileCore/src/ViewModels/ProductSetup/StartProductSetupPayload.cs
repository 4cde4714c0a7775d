/*
 * Carries the referring page type and an optional state machine configuration into product setup
 * navigation.
 */
using System;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    public class StartProductSetupPayload : IStartProductSetupPayload
    {
        public Type RefererType { get; set; }
        public StateMachineConfiguration Configuration { get; set; }
    }
}
