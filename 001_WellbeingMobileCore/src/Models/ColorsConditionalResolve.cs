using WellbeingMobile.Core.IoC;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.Models
{
    /// <summary>
    /// Decides which IColors implementation the container resolves. The choice depends on the brand
    /// in the boot settings.
    /// </summary>
    public class ColorsConditionalResolve : IConditionalResolve
    {
        private readonly IAppDataService _appDataService;

        public ColorsConditionalResolve(IAppDataService appDataService)
        {
            _appDataService = appDataService;
        }

        /// <summary>
        /// Returns true only for Brands.Sytavio. Any other brand value makes the resolver take the
        /// alternative implementation.
        /// </summary>
        public bool UseMainImplementation()
        {
            return _appDataService.BootSettings.Brand == Brands.Sytavio;
        }
    }
}
