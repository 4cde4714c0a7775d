/*
 * Filter-life push message screen contract. It exposes the PushMessage, the IPurifierBase
 * appliance, title, body and filter image strings, and a web shop flag, all read-only, plus web
 * shop and cancel commands.
 */
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Push;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Push
{
    [Preserve(AllMembers = true)]
    public interface IFilterLifePushMessageViewModel : IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        RelayCommand WebShopCommand { get; }
        RelayCommand CancelCommand { get; }
        string Title { get; }
        string Body { get; }
        bool WebShopEnabled { get; }
        string FilterImage { get; }
        PushMessage Message { get; }
        IPurifierBase Appliance { get; }
    }
}
