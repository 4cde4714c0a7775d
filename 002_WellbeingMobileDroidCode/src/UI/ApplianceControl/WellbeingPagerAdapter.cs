/*
 * Supplies a view pager with one fragment for each (title, type) pair and builds each fragment by
 * reflection, passing the shared view model as the constructor argument. InstantiateItem records
 * the tag the fragment manager gave each page. FindItem later uses that tag to fetch the live
 * fragment by its position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.Fragment.App;
using Java.Lang;
using WellbeingMobile.Core.ViewModels;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class WellbeingPagerAdapter : FragmentPagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private readonly IWellbeingBaseViewModel _viewModel;
        private readonly IEnumerable<(string title, Type fragmentType)> _items;
        private readonly Dictionary<int, string> _itemsPositionTagKeyValues = new Dictionary<int, string>();

        /// <summary>
        /// BehaviorResumeOnlyCurrentFragment keeps every page except the visible one out of the
        /// resumed state.
        /// </summary>
        public WellbeingPagerAdapter(FragmentManager fragmentManager, IWellbeingBaseViewModel viewModel, IEnumerable<(string title, Type fragmentType)> items) : base(fragmentManager, FragmentPagerAdapter.BehaviorResumeOnlyCurrentFragment)
        {
            _fragmentManager = fragmentManager;
            _viewModel = viewModel;
            _items = items;
        }

        public override int Count => _items?.Count() ?? 0;

        public override Fragment GetItem(int position)
        {
            var type = _items?.ElementAtOrDefault(position).fragmentType;
            // Every fragment type must have a public constructor that takes the view model, as the
            // robot detail fragments do.
            return (Fragment)System.Activator.CreateInstance(type, _viewModel);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // The base call returns the existing fragment when the manager already holds one under
            // its tag, so GetItem runs only for pages not yet created.
            var fragment = base.InstantiateItem(container, position);

            // Assign the position so we can get it later
            if (fragment is Fragment item && _items?.ElementAt(position) != null)
            {
                _itemsPositionTagKeyValues[position] = item.Tag;
            }

            return fragment;
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            // A missing position gives the default tuple, and its null title becomes an empty
            // string.
            return new Java.Lang.String(_items?.ElementAtOrDefault(position).title ?? "");
        }

        public Fragment FindItem(int position)
        {
            // Returns null for a page that was never instantiated or whose recorded tag is blank.
            if (_itemsPositionTagKeyValues.ContainsKey(position))
            {
                var tag = _itemsPositionTagKeyValues[position];
                if (!string.IsNullOrWhiteSpace(tag))
                {
                    return _fragmentManager?.FindFragmentByTag(tag);
                }
            }

            return null;
        }
    }
}
