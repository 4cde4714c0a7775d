/*
 * Logs exceptions, errors, warnings and traces; only exceptions and errors take an optional
 * dictionary of extra details.
 */
using System;
using System.Collections.Generic;

namespace WellbeingMobile.Core.Services
{
    public interface ILoggerService
    {
        string GetLocalAppFolder();

        void LogException(Exception ex, Dictionary<string, string> moreInfo = null);

        void LogError(string message, Dictionary<string, string> moreInfo = null);

        void LogWarning(string message);

        void LogTrace(string message);
    }
}
