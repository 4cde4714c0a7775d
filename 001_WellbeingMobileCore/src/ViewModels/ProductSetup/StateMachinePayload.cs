using System;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    /// <summary>
    /// Carries the caller's view model type and the flow configuration into the state machine;
    /// InitWithPayload reads both, and a null payload leaves the machine unconfigured.
    /// </summary>
    public class StateMachinePayload : IStateMachinePayload
    {
        /// <summary>
        /// Gets or sets the type of the referer.
        /// </summary>
        /// <value>The type of the referer.</value>
        public Type RefererType { get; set; }

        /// <summary>
        /// Gets or sets the state machine configuration.
        /// </summary>
        /// <value>The state machine configuration.</value>
        public StateMachineConfiguration Configuration { get; set; }
    }
}
