/*
 * Generic IPayload carrying one value of any type in Data.
 */
using System.Diagnostics.CodeAnalysis;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.Models.Common
{
    [ExcludeFromCodeCoverage]
    public class Payload<T> : IPayload
    {
        public T Data
        {
            get;
            set;
        }
    }
}
