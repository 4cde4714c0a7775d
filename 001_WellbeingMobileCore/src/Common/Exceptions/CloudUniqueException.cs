/*
 * Exception for a uniqueness error from the cloud, with a numeric ErrorCode derived from its
 * message text.
 */
namespace WellbeingMobile.Core.Common.Exceptions
{
    public class CloudUniqueException : System.Exception
    {
        public CloudUniqueException(string aMessage)
            : base (aMessage)
        {
        }

        public override string ToString()
        {
            return $"[UniqueException: Message={Message}]";
        }

        public int ErrorCode
        {
            get
            {
                // The remainder keeps the hash's sign, so codes run from -9999 to 9999; a hash of
                // -123456 gives -3456.
                return Message.GetHashCode() % 10000;
            }
        }
    }
}
