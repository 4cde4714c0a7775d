/*
 * Bit flags that combine with |; for example, ShowNoInternetNotification | DisableBackButton gives
 * 1 + 4 = 5.
 */
using System;

namespace WellbeingMobile.Core.Common.StateMachine
{
    [Flags]
    public enum StateOptions
    {
        None = 0,
        ShowNoInternetNotification = 1,
        SuppressNoInternetNotification = 2,
        DisableBackButton = 4,
        EnableBackButton = 8
    }
}
