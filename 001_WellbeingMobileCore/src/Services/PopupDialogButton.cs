/*
 * Holds one popup dialog button's type, title key and optional click action, built through the
 * static Create factory, which leaves Action null when none is given.
 */
using System;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public class PopupDialogButton
    {
        public static PopupDialogButton Create(PopupDialogButtonTypes type, StringKey title, Action action = null)
        {
            return new PopupDialogButton
            {
                Type = type,
                Title = title,
                Action = action
            };
        }

        public PopupDialogButtonTypes Type { get; set; }

        public StringKey Title { get; set; }

        public Action Action { get; set; }
    }
}
