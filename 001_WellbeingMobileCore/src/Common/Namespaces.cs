// Namespaces that using directives name but that hold no type: they are declared here, empty,
// so that those using lines stay as they are.

// Named by the core's own files.
namespace WellbeingMobile.Core.Appliances { }
namespace WellbeingMobile.Core.Common.Constants { }
namespace WellbeingMobile.Core.Common.Enumerations { }
namespace WellbeingMobile.Core.Common.Enums { }
namespace WellbeingMobile.Core.Common.Serialization { }
namespace WellbeingMobile.Core.Common.StateMachine.Base { }
namespace WellbeingMobile.Core.Common.Storage { }
namespace WellbeingMobile.Core.Common.Telemetry { }
namespace WellbeingMobile.Core.Common.ViewModels { }
namespace WellbeingMobile.Core.Contracts.Messages { }
namespace WellbeingMobile.Core.CustomExceptions { }
namespace WellbeingMobile.Core.Exceptions { }
namespace WellbeingMobile.Core.Events { }
namespace WellbeingMobile.Core.Extensions { }
namespace WellbeingMobile.Core.Helpers { }
namespace WellbeingMobile.Core.Interfaces.Api { }
namespace WellbeingMobile.Core.Localization { }
namespace WellbeingMobile.Core.Models.Cloud.Account { }
namespace WellbeingMobile.Core.Models.Cloud.Appliances.Properties { }
namespace WellbeingMobile.Core.Models.Cloud.Appliances.Tasks { }
namespace WellbeingMobile.Core.Models.Cloud.Device { }
namespace WellbeingMobile.Core.Models.Cloud.Telemetry { }
namespace WellbeingMobile.Core.Models.Common.Interfaces { }
namespace WellbeingMobile.Core.Models.Domain.Telemetry { }
namespace WellbeingMobile.Core.Models.Domain.Telemetry.Rvc { }
namespace WellbeingMobile.Core.Navigation.Args { }
namespace WellbeingMobile.Core.Providers { }
namespace WellbeingMobile.Core.Resources { }
namespace WellbeingMobile.Core.Resources.Languages { }
namespace WellbeingMobile.Core.Services.FloorPlanner.Libraries { }
namespace WellbeingMobile.Core.Services.Interfaces { }
namespace WellbeingMobile.Core.Services.NotificationHandlers.LocalNotification { }
namespace WellbeingMobile.Core.ViewModel { }
namespace WellbeingMobile.Core.ViewModels.ApplianceControl.Abstractions { }
namespace WellbeingMobile.Core.ViewModels.Appliances { }
namespace WellbeingMobile.Core.ViewModels.Localisation { }
namespace WellbeingMobile.Core.ViewModels.Panel { }
namespace WellbeingMobile.Core.ViewModels.Remote { }
namespace WellbeingMobile.Core.Views { }

// Core namespaces named only by the Android part.
namespace WellbeingMobile.Core.AnalyticsSender { }
namespace WellbeingMobile.Core.Exceptions.Rules { }
namespace WellbeingMobile.Core.Models.Colors { }
namespace WellbeingMobile.Core.Mvvm.Model { }
namespace WellbeingMobile.Core.Resource { }
namespace WellbeingMobile.Core.Services.ControlTesting { }
namespace WellbeingMobile.Core.Translations { }
namespace WellbeingMobile.Core.ViewModels.Feed.FAQ { }
