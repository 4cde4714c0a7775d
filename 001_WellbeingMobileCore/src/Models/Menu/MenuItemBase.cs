/*
 * Describes one menu row: text, icon, accessory and selection state, plus callbacks for taps and
 * switch toggles. The defaults make a new item enabled, selectable, left-aligned and given a
 * bottom margin.
 */
using System;

namespace WellbeingMobile.Core.Models.Menu
{
    public class MenuItemBase
    {
        private Action<MenuItemBase> selectedListener = null;

        public MenuAccessory Accessory { get; set; } = MenuAccessory.None;
        public bool IsEnabled { get; set; } = true;
        public bool HasBottomMargin { get; set; } = true;
        public bool ShowCherry { get; set; } = false;

        public MenuItemBase()
        {
            IconAlignment = MenuItemIconAlignment.Left;
            IsSelectable = true;
        }

        public MenuItemType Type { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public object Tag { get; set; }
        public string IconName { get; set; }
        public string CopyText { get; set; }
        public Dimension IconSize { get; set; }
        public MenuItemIconAlignment IconAlignment { get; set; }
        public bool IsSelected { get; set; }
        public bool? ShowSeparator { get; set; }
        public bool IsSelectable { get; set; }
        public bool IsMenuInPanel { get; set; }

        public Action<MenuItemBase> SelectedListener
        {
            // Switch items report no tap listener; the stored listener is kept and returns if
            // Accessory changes away from Switch.
            get => (Accessory == MenuAccessory.Switch) ? null : selectedListener;
            set => selectedListener = value;
        }
        public Action<bool> SwitchAction { get; set; }
        public bool IsSwitchOn { get; set; }
    }
}
