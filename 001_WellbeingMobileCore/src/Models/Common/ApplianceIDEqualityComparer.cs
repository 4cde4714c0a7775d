/*
 * Lets dictionaries and sets key on ApplianceID by delegating to the struct's own Equals and
 * GetHashCode.
 */
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.Common
{
    public class ApplianceIDEqualityComparer : IEqualityComparer<ApplianceID>
    {
        public bool Equals(ApplianceID x, ApplianceID y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(ApplianceID x)
        {
            return x.GetHashCode();
        }
    }
}
