/*
 * Request body carrying the current password, a new password and a second copy of the new password
 * for confirmation.
 */
using System.ComponentModel.DataAnnotations;

namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class ChangePasswordInputModel : IRequestData
    {
        public string CurrentPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmNewPassword { get; set; }
    }
}
