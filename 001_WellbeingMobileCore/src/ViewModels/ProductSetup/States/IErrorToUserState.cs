/*
 * Setup error state. Title, body and three button texts are StringKey values, and BodyArgs holds
 * objects that go with the body. Three Show flags pair with the three button texts.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IErrorToUserState : IStateViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// NextState, AltNextState and PrevButtonEnabled are settable, so they can be assigned
        /// after construction.
        /// </summary>
        StateStatus NextState { get; set; }
        StateStatus AltNextState { get; set; }
        bool PrevButtonEnabled { get; set; }
        List<object> BodyArgs { get; }
        StringKey Title { get; }
        StringKey Body { get; }
        StringKey NextButtonText { get; }
        StringKey CtaButtonText { get; }
        StringKey ContactButtonText { get; }
        bool ShowNextButton { get; }
        bool ShowCtaButton { get; }
        bool ShowContactButton { get; }
    }
}
