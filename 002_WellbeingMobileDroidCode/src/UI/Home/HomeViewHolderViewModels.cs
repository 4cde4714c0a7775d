using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    // The typed view models of the home list rows: each row reads its own view model through these.

    public partial class HomeHimalayaViewHolder
    {
        private IPureA9ViewModel HimalayaViewModel => _viewModel;
    }

    public partial class HomePureA5ViewHolder
    {
        private IPureA5ViewModel PureA5ViewModel => _viewModel;
    }

    public partial class HomePureA7ViewHolder
    {
        private IPureA7ViewModel PureA7ViewModel => _viewModel;
    }

    public partial class HomeUnknownViewHolder
    {
        private IUnknownApplianceViewModel UnknownViewModel => _viewModel;
    }
}
