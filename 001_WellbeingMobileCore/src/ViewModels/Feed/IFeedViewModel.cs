/*
 * Exposes feed sections keyed by int, each pairing a section title key with a list. A command
 * takes one list item to view.
 */
using MvvmMobile.Core.Common;
using System.Collections.Generic;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.Feed
{
    public interface IFeedViewModel : ISubViewModel
    {
        Dictionary<int, (StringKey sectionTitleKey, IMvvmList mvmmList)> Items { get; }
        RelayCommand<MvvmListItem> ViewItemCommand { get; }
    }
}
