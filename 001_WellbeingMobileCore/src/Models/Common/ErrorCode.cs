namespace WellbeingMobile.Core.Models.Common
{
    /// <summary>
    /// Holds all error codes for this app, errorcodes cannot be mixed or reused.
    /// They also can't be changed because deployed versions rely on specific values
    /// </summary>
    public static class ErrorCode
    {
        /// <summary>
        /// Special case for errors when there is no internet connection. Does uses several number ranges.
        /// </summary>
        public const int NoInternet = 1000 + 1;

        /// <summary>
        /// Lack of Authentication header
        /// </summary>
        public const int NoAuthHeader = 1000 + 2;

        /// <summary>
        /// When a method is called with a bad argument
        /// </summary>
        public const int BadArgument = 1000 + 3;



        ///<summary>
        /// The Appliance ID is Invalid
        /// </summary>
        public const int BadApplianceID = 2000 + 1;

    }
}
