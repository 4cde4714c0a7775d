/*
 * Hosts the developer-settings screen. Its list of cloud labels comes from the view model and is
 * drawn by CloudUrlListAdapter, with the view model's selected index highlighted, and tapping a
 * row passes that row's index to SetSelectedCloudCommand.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.DevSettings;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.DevSettings
{
    public class DevSettingsFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IDevSettingsViewModel>
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.FragmentDevSettings, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The adapter reads ViewModel.CloudLabels and SelectedCloud once, here; this fragment
            // does not push later changes to either value into the list.
            InitCloudRecyclerView(view);
        }

        private void InitCloudRecyclerView(View view)
        {
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.cloudRecyclerView);

            var layoutManager = new LinearLayoutManager(Activity);
            layoutManager.Orientation = LinearLayoutManager.Vertical;
            recyclerView.SetLayoutManager(layoutManager);

            // Tells the RecyclerView that changes to item content do not change its own size, so
            // it can skip re-measuring itself on adapter updates.
            recyclerView.HasFixedSize = true;

            var listAdapter = new CloudUrlListAdapter(ViewModel.CloudLabels, ViewModel.SelectedCloud);
            listAdapter.ItemClick += OnItemClick;
            recyclerView.SetAdapter(listAdapter);
        }

        private void OnItemClick(object sender, int position)
        {
            ViewModel?.SetSelectedCloudCommand?.Execute(position);
        }
    }
}
