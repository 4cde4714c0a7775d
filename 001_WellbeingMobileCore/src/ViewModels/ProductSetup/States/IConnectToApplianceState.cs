/*
 * Setup state exposing certificate data and a System.Net IPAddress for the connection, plus a
 * heading, instructions, a purifier flag and an IsBusy flag, all read-only.
 */
using System.ComponentModel;
using System.Net;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Domains;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IConnectToApplianceState : IStateViewModel, INotifyPropertyChanged
    {
        bool IsPurifier { get; }
        CertificateData CertificateData { get; }
        IPAddress IpAddress { get; }
        string Heading { get; }
        string Instructions { get; }
        bool IsBusy { get; }
    }
}
