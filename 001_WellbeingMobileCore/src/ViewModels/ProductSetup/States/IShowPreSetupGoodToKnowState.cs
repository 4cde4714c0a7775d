/*
 * Setup state with a Loaded flag, a purifier flag and four read-only strings: a heading plus
 * camera, geotag and WiFi info texts.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public interface IShowPreSetupGoodToKnowState : IStateViewModel, INotifyPropertyChanged
    {
        bool Loaded { get; }
        bool IsPurifier { get; }
        string Heading { get; }
        string CameraInfo { get; }
        string GeoTagInfo { get; }
        string WiFiInfo { get; }
    }
}
