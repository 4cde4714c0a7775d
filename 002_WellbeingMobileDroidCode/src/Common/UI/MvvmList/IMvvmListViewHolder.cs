/*
 * Contract for list view holders that are bound to a view model, track their position and handle
 * selection asynchronously.
 */
using System.Threading.Tasks;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Droid.Code.Common.UI.MvvmList
{
    public interface IMvvmListViewHolder
    {
        IBaseViewModel ViewModel { get; set; }
        int ViewHolderPosition { get; set; }
        Task SetSelected();
        void Initialize(IBaseViewModel viewModel);
    }
}
