using System;

namespace WellbeingMobile.Core.ViewModels
{
    /// <summary>
    /// Tells the linker to keep the marked type; AllMembers keeps every member, since bindings reach
    /// them by reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;

        public bool Conditional;
    }
}
