/*
 * Lists FAQ types and offers a command that receives the FAQ type to show.
 */
using System.Collections.Generic;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.ViewModels.FAQ;
using WellbeingMobile.Core.Models.Cloud.FAQ;

namespace WellbeingMobile.Core.ViewModels.FAQ
{
    public interface IFaqSectionsViewModel : ISubViewModel
    {
        List<FaqType> Items { get; }
        RelayCommand<FaqType> ShowFaqCommand { get; }
    }
}
