/*
 * Builds a three-page pager of purifier charts, one page each for hourly, daily and monthly data,
 * and routes later updates to the page for a given time grouping. Every page is a
 * PurifierNerdChartFragment created with the value type, colours and temperature unit passed to
 * the constructor. When the pager instantiates a page, the fragment's tag is recorded against its
 * position. UpdateFragment maps a grouping to a position, finds the live fragment by that tag and
 * forwards chart data or the loading state to it. Updates for pages not yet instantiated are
 * dropped.
 */
using AndroidX.Fragment.App;
using Java.Lang;
using MvvmMobile.Core.Mvvm.Api;
using System.Collections.Generic;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Services;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
	public class PurifierNerdChartPagerAdapter : FragmentPagerAdapter
	{
		/// <summary>
		/// Member order matters: Hour, Day and Month are 0, 1 and 2, and these values are compared
		/// directly with pager positions, so they must match GetPosition.
		/// </summary>
		public enum Time
		{
			Hour,
			Day,
			Month
		}

		/// <summary>
		/// Pager position to fragment-manager tag, filled only by InstantiateItem; a position is
		/// absent until its page has been instantiated once.
		/// </summary>
		private Dictionary<int, string> _fragmentTags;
		private FragmentManager _fragmentManager;
		private PurifierValueType _valueType;
		string _chartBackgroundColor;
		string _chartSeperatorColor;
		string _chartScaleTextColor;
		string _temperatureUnit;

		/// <summary>
		/// Gets the language service.
		/// </summary>
		/// <value>The language service.</value>
		public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();

		/// <summary>
		/// With BehaviorResumeOnlyCurrentFragment only the visible page is resumed, and off-screen
		/// pages stay at the started state.
		/// </summary>
		public PurifierNerdChartPagerAdapter(FragmentManager fm, PurifierValueType valueType,
			string chartBackgroundColor, string chartSeperatorColor, string chartScaleTextColor, string temperatureUnit)
			: base(fm, FragmentPagerAdapter.BehaviorResumeOnlyCurrentFragment)
		{
			_fragmentManager = fm;
			_valueType = valueType;
			_chartBackgroundColor = chartBackgroundColor;
			_chartSeperatorColor = chartSeperatorColor;
			_chartScaleTextColor = chartScaleTextColor;
			_temperatureUnit = temperatureUnit;
			_fragmentTags = new Dictionary<int, string>();
		}

		#region PagerAdapter Implementation
		/// <summary>
		/// Must stay in step with the three Time values and the three cases in each mapping method.
		/// </summary>
		public override int Count => 3; // Hourly, Daily, Monthly

		public override Fragment GetItem(int position)
		{
			var timeGrouping = GetTimeGroupingByPosition(position);

			// The new fragment only receives styling and the value type; chart data arrives later
			// through UpdateFragment.
			return PurifierNerdChartFragment.NewInstance(_valueType, timeGrouping, _chartBackgroundColor, _chartSeperatorColor, _chartScaleTextColor, _temperatureUnit);
		}

		/// <summary>
		/// Returns the page title for the top indicator
		/// </summary>
		public override ICharSequence GetPageTitleFormatted(int position)
		{
			string pageTitle;
			switch (position)
			{
				case (int)Time.Hour:
					pageTitle = LanguageService.GetResourceString(StringKey.AirDimensionHours);
					break;
				case (int)Time.Day:
					pageTitle = LanguageService.GetResourceString(StringKey.AirDimensionDays);
					break;
				case (int)Time.Month:
					pageTitle = LanguageService.GetResourceString(StringKey.AirDimensionMonths);
					break;
				default:
					// Positions outside 0 to 2 get an empty title instead of an exception.
					pageTitle = string.Empty;
					break;
			}

			return new Java.Lang.String(pageTitle);
		}

		/// <summary>
		/// Keep a reference to fragment's tag when it is created so we can get them back later
		/// </summary>
		public override Java.Lang.Object InstantiateItem(Android.Views.ViewGroup container, int position)
		{
			// The base call may hand back a fragment the manager already holds instead of calling
			// GetItem, so the tag is captured here rather than in GetItem.
			var obj = base.InstantiateItem(container, position);
			if (obj is Fragment fragment)
			{
				var tag = fragment.Tag;
				// Note: We use Tag here, not Id.
				_fragmentTags[position] = tag;
			}
			return obj;
		}

		#endregion

		public void UpdateFragment(PurifierValueGrouping timeGrouping, List<Microcharts.Entry> entries,
									List<int> horizontalScales, bool isOutdoorData, bool hasVocFilter)
		{
			int position = GetPosition(timeGrouping);
			var fragment = GetFragment(position);

			// No-op while the page has never been instantiated or its fragment can no longer be
			// found.
			fragment?.UpdateChartData(entries, horizontalScales, isOutdoorData, hasVocFilter);
		}

		public void UpdateFragment(PurifierValueGrouping timeGrouping, bool isLoadingIndoorData)
		{
			int position = GetPosition(timeGrouping);
			var fragment = GetFragment(position);

			fragment?.SetIndoorDataLoadingProgress(isLoadingIndoorData);
		}

		public PurifierValueGrouping GetTimeGrouping(int position) => GetTimeGroupingByPosition(position);

		private PurifierNerdChartFragment GetFragment(int position)
		{
			if (!_fragmentTags.ContainsKey(position))
				return null;

			var fragmentTag = _fragmentTags[position];
			// The tag is resolved on each call, so a fragment recreated under the same tag is
			// still found; the as-cast yields null for any other fragment type.
			return fragmentTag == null ? null : _fragmentManager.FindFragmentByTag(fragmentTag) as PurifierNerdChartFragment;
		}

		/// <summary>
		/// Gets the timeGrouping from the position
		/// </summary>
		/// <param name="position">Position.</param>
		private PurifierValueGrouping GetTimeGroupingByPosition(int position)
		{
			switch (position)
			{
				case (int)Time.Hour:
					return PurifierValueGrouping.Hour;
				case (int)Time.Day:
					return PurifierValueGrouping.Day;
				case (int)Time.Month:
					return PurifierValueGrouping.Month;
				default:
					// Unknown positions fall back to Hour, so position 5 reports the hourly
					// grouping.
					return PurifierValueGrouping.Hour;
			}
		}

		/// <summary>
		/// Gets the position in the view pager from the time grouping.
		/// </summary>
		/// <returns>The position.</returns>
		/// <param name="timeGrouping">Time grouping.</param>
		private int GetPosition(PurifierValueGrouping timeGrouping)
		{
			switch (timeGrouping)
			{
				case PurifierValueGrouping.Hour:
					return 0;
				case PurifierValueGrouping.Day:
					return 1;
				case PurifierValueGrouping.Month:
					return 2;
				default:
					// Unknown groupings fall back to position 0, which sends their updates to the
					// hourly page.
					return 0;
			}
		}
	}
}
