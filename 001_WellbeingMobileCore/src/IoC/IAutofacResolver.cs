/*
 * Extends IResolver with a registration check and a resolve by runtime Type.
 */
using System;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.IoC
{
    public interface IAutofacResolver : IResolver
    {
        bool IsRegistered(Type aType);

        T Resolve<T>(Type aType);
    }
}
