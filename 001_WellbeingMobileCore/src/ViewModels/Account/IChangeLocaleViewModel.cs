/*
 * Contract for choosing a country: a list of countries, a settable selection, two explanation
 * texts, and an async command that takes a string argument; implementations must also be
 * disposable.
 */
using System;
using System.Collections.Generic;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models.Account;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IChangeLocaleViewModel : IWellbeingBaseViewModel, IDisposable
    {
        List<Country> Countries { get; }

        Country SelectedCountry { get; set; }

        string ChinaExplanationHeader { get; }

        string ChinaExplanationBody { get; }

        RelayCommandAsync<string> SelectCountryCommand { get; }
    }
}
