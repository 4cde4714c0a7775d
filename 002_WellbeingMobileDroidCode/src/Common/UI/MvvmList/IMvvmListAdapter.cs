/*
 * Contracts for list adapters, one for a flat list and one for sections. Both report row taps and
 * ask whether a row may be selected.
 */
using System;
using System.Collections.Generic;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Droid.Code.Common.UI.MvvmList
{
    public interface IMvvmListAdapter
    {
        IMvvmList List { set; }
        Action<MvvmListItem> RowSelectedListener { get; set; }
        Func<MvvmListItem, bool> CanSelectRowListener { get; set; }
    }
    public interface IMvvmListAdapterWithSections
    {
        /// <summary>
        /// Each int key holds a section title key together with that section's items.
        /// </summary>
        Dictionary<int, (StringKey Section, IMvvmList Items)> Items { set; }
        Action<MvvmListItem> RowSelectedListener { get; set; }
        Func<MvvmListItem, bool> CanSelectRowListener { get; set; }
    }
}
