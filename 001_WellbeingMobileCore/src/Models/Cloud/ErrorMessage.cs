namespace WellbeingMobile.Core.Models.Cloud
{
    /// <summary>
    /// Cloud error codes with explicit values in ranges: the 1000s, the 2000s, 9000 and 10000.
    /// UnknownError is -1, and zero has no name.
    /// </summary>
    public enum ErrorMessage
    {
        WrongUserOrPassword = 1000,
        EmailNotVerified = 1001,
        AccountIsLocked = 1002,
        EmailNotFound = 1003,
        InvalidSessionKey = 1004,
        EmailAlreadyExist = 1005,
        ApplianceNotFound = 2000,
        ApplianceNotConnectedToAccount = 2001,
        LocaleNotFound = 9000,
        InvalidRequest = 10000,
        UnknownError = -1
    }
}
