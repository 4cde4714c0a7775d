/*
 * Value type for an appliance identifier that can only be built through FromString from a 24-digit
 * string with a non-zero first digit. Equality, ordering and hashing all work on that stored
 * string, so instances fit as dictionary keys and sort by string comparison.
 */
using System;
using System.Text.RegularExpressions;

namespace WellbeingMobile.Core.Models.Common
{
    public struct ApplianceID : IComparable
    {
        private string _id;

        public static bool operator ==(ApplianceID anID, ApplianceID anOtherID)
        {
            return anID._id == anOtherID._id;
        }

        public static bool operator !=(ApplianceID anID, ApplianceID anOtherID)
        {
            return anID._id != anOtherID._id;
        }

        public static ApplianceID FromString(string anApplianceID)
        {
            if (!IsValid(anApplianceID))
                throw new ArgumentException("Not a valid ApplianceID");

            return new ApplianceID()
            {
                _id = anApplianceID,
            };
        }

        public override string ToString()
        {
            return _id;
        }

        public int CompareTo(object obj)
        {
            return _id.CompareTo(((ApplianceID)obj)._id);
        }

        public override int GetHashCode()
        {
            return _id?.GetHashCode() ?? 0;
        }

        public override bool Equals(object obj)
        {
            if (obj is ApplianceID)
                return (_id != null) && _id.Equals(((ApplianceID)obj)._id);

            return false;
        }

        public bool IsValid()
        {
            return IsValid(_id);
        }

        private static bool IsValid(string id)
        {
            // Example: "1" followed by 23 zeros passes, while a leading 0 or only 23 digits fails.
            return !string.IsNullOrWhiteSpace(id) && Regex.IsMatch(id, @"^[1-9][0-9]{23}$");
        }
    }
}
