/*
 * Shows the FAQ types as a tappable menu in a RecyclerView and opens the chosen type through the
 * view model. The menu is built both when the view is set up and whenever Items changes, so
 * whichever of the two happens last finds both the RecyclerView and the items ready.
 */
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.FAQ;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.FAQ
{
    public class FaqSectionsFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IFaqSectionsViewModel>
    {
        #region Private Fields
        RecyclerView _recyclerView;
        #endregion

        #region Life Cycle
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_fqa_sections, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI();
        }
        #endregion

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(ViewModel.Items):
                    CreateMenu();
                    break;
            }
        }

        #region Methods
        void CreateMenu()
        {
            // Items may not be loaded yet, in which case the Items change handler builds the menu
            // later. _recyclerView is null before SetupUI runs, and the null-conditional call
            // below skips that case.
            if (ViewModel?.Items == null)
                return;

            _recyclerView?.CreateMenu(Activity,
                ViewModel.Items.Select(i => new Common.UI.RecyclerViewAdapter.MenuItem
                {
                    Tag = i,
                    Title = i.Name,
                    SelectedListener = (menuItem) =>
                    { ViewModel.ShowFaqCommand.Execute(menuItem.Tag as Core.Models.Cloud.FAQ.FaqType); }
                }).ToArray());
        }

        void SetupUI()
        {
            if (View == null)
                return;

            InitCommonUIElements(LanguageService.GetResourceString(Core.Models.StringKey.MenuItemFAQ), 0);

            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.rcl_generic);
            CreateMenu();
        }
        #endregion
    }
}
