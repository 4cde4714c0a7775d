using System.ComponentModel;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    /// <summary>
    /// Interface to be implemented by page indicators. Allows for them to usable from XML and also
    /// simplifies the process of implementation by providing basic functionality.
    /// </summary>
    public interface IPageIndicator : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the selected page of the indicator.
        /// </summary>
        int CurrentPage { get; set; }

        /// <summary>
        /// This method mustget called whenever the underlying data changes. The indicator caches the actual page amount.
        /// This method will update the amount of pages.
        /// </summary>
        void NotifyDataSetChanged();
    }
}
