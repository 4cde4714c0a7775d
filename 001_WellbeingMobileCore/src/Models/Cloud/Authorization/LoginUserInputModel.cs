/*
 * Request body with the username and password for a login call.
 */
namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class LoginUserInputModel : IRequestData
    {
        public string Password { get; set; }

        public string Username { get; set; }
    }
}
