/*
 * Declares the service that exposes the current boot settings, plus a static Key derived once from
 * CloudConstants.EKA and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Services
{
    public interface IAppBootSettingsService
    {
        IAppBootSettings CurrentSettings { get; }

        private static string key;
        public static string Key
        {
            get
            {
                if (key == null)
                {
                    // Offsets run from 16 down to 1; Zip pairs them with EKA, so the first byte
                    // has 16 subtracted and at most 16 bytes are produced.
                    IEnumerable<int> offsets = Enumerable.Range(1, 16).Reverse();
                    var byteArray = ((IEnumerable<int>)CloudConstants.EKA).Zip(offsets, (eka, counter) => (byte)(eka - counter)).ToArray();

                    key = System.Text.Encoding.UTF8.GetString(byteArray);
                }
                return key;
            }
        }
    }
}
