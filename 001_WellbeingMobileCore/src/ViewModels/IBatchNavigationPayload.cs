/*
 * A navigation payload that carries a settable queue of NavigationQueueItem entries, so several
 * steps can be passed along together.
 */
using System.Collections.Generic;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels
{
    public interface IBatchNavigationPayload : IPayload
    {
        Queue<NavigationQueueItem> NavigationQueue { get; set; }
    }
}
