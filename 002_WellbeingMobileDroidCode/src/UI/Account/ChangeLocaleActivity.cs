/*
 * Shows a sorted list of countries and passes the user's pick to the view model.
 * ChangeLocaleActivity builds a RecyclerView with a ChangeLocaleAdapter whose callback runs
 * SelectCountryCommand with the tapped country code. When the view model raises Countries or
 * SelectedCountry, the activity hands both values to the adapter. The adapter turns each country
 * into a LocaleItem with a localized name, sorts by that name and redraws every row. Each
 * LocaleViewHolder shows one name, and shows the corner image only on the row whose code matches
 * the selected code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Account
{
    /// <summary>
    /// Holds the sorted display items and the selected code, both of which Update replaces
    /// together.
    /// </summary>
    public class ChangeLocaleAdapter : RecyclerView.Adapter
    {
        List<LocaleItem> _countries;
        string _selectedCountryCode;

        Action<string> _selectedCountryListener;

        public ChangeLocaleAdapter(Action<string> selectedCountryListener)
        {
            _selectedCountryListener = selectedCountryListener;
        }

        /// <summary>
        /// Before the first Update the list is null, so the count is 0 and no rows are bound.
        /// </summary>
        public override int ItemCount => _countries?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ChangeRegion_Locale_Item, parent, false);
            return new LocaleViewHolder(v);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            LocaleViewHolder localeHolder = holder as LocaleViewHolder;
            // A row is marked when its code equals the selected code by string equality; with no
            // selected country the selected code is null.
            localeHolder?.Update(_selectedCountryListener, _countries[position], _countries[position]?.Code == _selectedCountryCode);
        }

        public void Update(List<Country> countries, Country selectedCountry)
        {
            // Each country name is used as a resource key and resolved through the language
            // service, so the list is sorted by the translated text, not the key, and LINQ OrderBy
            // puts null names first. A null country list leaves the list null and ItemCount at 0.
            _countries = countries?.Select(c => new LocaleItem { Code = c.Code, Name = Resolver.Resolve<ILanguageService>()?.GetResourceString(c.Name) })
                     .OrderBy(c => c.Name)
                     .ToList();
            _selectedCountryCode = selectedCountry?.Code;
            // Every change rebinds all rows, which is also how the selection mark moves from one
            // row to another.
            NotifyDataSetChanged();
        }
    }

    class LocaleViewHolder : RecyclerView.ViewHolder
    {
        readonly TextView _nameTextView;
        readonly ImageView _selectedImageView;
        LocaleItem _country;
        Action<string> _selectedCountryListener;
        public LocaleViewHolder(View itemView) : base(itemView)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.tvCountry);
            _selectedImageView = itemView.FindViewById<ImageView>(Resource.Id.ivSelectedCorner);
            // The handler is attached once and reads the fields at click time. When a recycled
            // holder is rebound to another row, the click reports the new row's code without
            // adding another handler.
            itemView.Click += (s, e) =>
            {
                _selectedCountryListener?.Invoke(_country?.Code);
            };
        }

        public void Update(Action<string> selectedCountryListener, LocaleItem country, bool selected)
        {
            _selectedCountryListener = selectedCountryListener;
            // A null item keeps the previous name, code and mark on screen; only the listener is
            // refreshed.
            if (country == null)
            {
                return;
            }

            _country = country;
            _nameTextView.Text = _country.Name;
            _selectedImageView.Visibility = selected ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    /// <summary>
    /// Name holds the already localized display text, and Code is the value passed back on
    /// selection.
    /// </summary>
    class LocaleItem
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Portrait only; orientation and screen size changes are declared as handled, so the activity
    /// is not recreated and the adapter keeps its data.
    /// </summary>
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ChangeLocaleActivity : WellbeingActivityBase<IChangeLocaleViewModel>
    {
        RecyclerView _recyclerView;
        LinearLayoutManager _linearLayoutManager;
        ChangeLocaleAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ChangeRegion_Locale_View);
            SetUpUI();
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // Both properties trigger the same full rebuild because the adapter needs the list and
            // the selection together. The null check covers a notification that arrives before
            // SetUpUI creates the adapter.
            if (e.PropertyName == nameof(ViewModel.Countries))
            {
                _adapter?.Update(ViewModel.Countries, ViewModel.SelectedCountry);
            }

            if (e.PropertyName == nameof(ViewModel.SelectedCountry))
            {
                _adapter?.Update(ViewModel.Countries, ViewModel.SelectedCountry);
            }
        }

        private void SetUpUI()
        {
            var title = LanguageService.GetResourceString(StringKey.AccountManagementCountry);
            InitCommonUIElements(title: title);

            FindViewById<TextView>(Resource.Id.txtChinaExplanationHeader).Text = ViewModel?.ChinaExplanationHeader;
            FindViewById<TextView>(Resource.Id.txtChinaExplanationBody).Text = ViewModel?.ChinaExplanationBody;

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.rvRegions);
            _linearLayoutManager = new LinearLayoutManager(this)
            {
                Orientation = LinearLayoutManager.Vertical
            };
            _recyclerView.SetLayoutManager(_linearLayoutManager);
            // Tells RecyclerView that its own size does not depend on the adapter contents, so
            // item changes do not force the list itself to lay out again.
            _recyclerView.HasFixedSize = true;
            _adapter = new ChangeLocaleAdapter(CountrySelected);
            _recyclerView?.SetAdapter(_adapter);
        }

        private void CountrySelected(string countryCode)
        {
            // The view model decides what a selection does; the list only changes when the view
            // model raises SelectedCountry or Countries.
            ViewModel?.SelectCountryCommand?.Execute(countryCode);
        }
    }
}
