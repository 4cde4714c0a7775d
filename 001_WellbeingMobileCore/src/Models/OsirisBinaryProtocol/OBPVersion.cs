/*
 * Value wrapper for a protocol version number. Equality, == and the hash all use the raw uint, and
 * Default holds zero.
 */
namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    public struct OBPVersion
    {
        public static readonly OBPVersion Default = new OBPVersion(0);
        public readonly uint Version;

        public OBPVersion(uint aVersion)
        {
            Version = aVersion;
        }

        public static bool operator ==(OBPVersion aVersion1, OBPVersion aVersion2)
        {
            return aVersion1.Version == aVersion2.Version;
        }

        public static bool operator !=(OBPVersion aVersion1, OBPVersion aVersion2)
        {
            return aVersion1.Version != aVersion2.Version;
        }

        /// <summary>
        /// Any argument that is not an OBPVersion, including null, yields false.
        /// </summary>
        public override bool Equals(object anObject)
        {
            var ret = false;
            if (anObject is OBPVersion)
            {
                var obj = (OBPVersion)anObject;
                ret = this == obj;
            }

            return ret;
        }

        public override int GetHashCode()
        {
            // Values above int.MaxValue wrap to negative hashes, which does not affect equality.
            return (int)Version;
        }
    }
}
