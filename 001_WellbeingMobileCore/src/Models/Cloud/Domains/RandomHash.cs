/*
 * Response data that carries a single hash string.
 */
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class RandomHash : IResponseData
    {
        public string Hash { get; set; }
    }
}
