// Stands in for MvvmMobile's ValidatableProperty attribute (a marker that nothing reads).
using System;

namespace MvvmMobile.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ValidatablePropertyAttribute : Attribute
    {
    }
}
