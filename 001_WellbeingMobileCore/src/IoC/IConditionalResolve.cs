/*
 * A single yes-or-no method for choosing between implementations.
 */
namespace WellbeingMobile.Core.IoC
{
    public interface IConditionalResolve
    {
        bool UseMainImplementation();
    }
}
