/*
 * Plain data for one menu row, read by MenuAdapter: texts, row type, accessory, selection flag, a
 * selection callback and a free Tag for caller data.
 */
using System;

namespace WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter
{
    public class MenuItem
    {
        public MenuItem()
        {
            // New items default to the title-only layout.
            Type = MenuItemType.Title;
        }

        public MenuItemType Type { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public object Tag { get; set; }

        public bool IsSelected { get; set; }

        public Action<MenuItem> SelectedListener { get; set; }
        
        public MenuAccessory Accessory { get; set; }
        
        public bool IsMenuInPanel { get; set; }
    }
}
