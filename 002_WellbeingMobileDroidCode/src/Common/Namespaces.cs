// Namespaces that using directives name but that hold no type: they are declared here, empty,
// so that those using lines stay as they are. (Empty namespaces of another assembly are not
// seen here, hence the core ones again.)

namespace AppCenterHelpers { }
namespace DpToPixel { }
namespace SytavioResources.Resx { }
namespace WellbeingMobile.Resx { }
namespace WellbeingMobile.Shared { }

namespace WellbeingMobile.Core.AnalyticsSender { }
namespace WellbeingMobile.Core.Exceptions.Rules { }
namespace WellbeingMobile.Core.Extensions { }
namespace WellbeingMobile.Core.Models.Colors { }
namespace WellbeingMobile.Core.Mvvm { }
namespace WellbeingMobile.Core.Mvvm.Model { }
namespace WellbeingMobile.Core.Resource { }
namespace WellbeingMobile.Core.Services.ControlTesting { }
namespace WellbeingMobile.Core.Translations { }
namespace WellbeingMobile.Core.ViewModels.Feed.FAQ { }

namespace WellbeingMobile.Droid.Code.Common.UI.Navigation { }
namespace WellbeingMobile.Droid.Code.Fragments { }
namespace WellbeingMobile.Droid.Code.UI.Base { }
namespace WellbeingMobile.Droid.Code.UI.Base.Adapters { }
namespace WellbeingMobile.Droid.Code.UI.BottomNavigation { }
namespace WellbeingMobile.Droid.Code.UI.CampaignRegistration.Barcode { }
namespace WellbeingMobile.Droid.Code.UI.Push { }
namespace WellbeingMobile.Droid.Code.UI.WellbeingAir { }
namespace WellbeingMobile.Droid.Code.Utilities { }
namespace WellbeingMobile.Droid.Extensions { }
namespace WellbeingMobile.Droid.Fragments { }
namespace WellbeingMobile.Droid.Views { }
