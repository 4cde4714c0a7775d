/*
 * A domain member, identified only by an email address.
 */
namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class DomainUser
    {
        public string Email { get; set; }
    }
}
