/*
 * Results of IState.Execute; NoChange is zero, the default value.
 */
namespace WellbeingMobile.Core.Common.StateMachine
{
    public enum StateStatus
    {
        NoChange,
        Error,
        PrevState,
        NextState,
        AltNextState,
        AltRightState,
        Exit
    }
}
