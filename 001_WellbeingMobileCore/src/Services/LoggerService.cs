/*
 * Reports handled exceptions and error messages to the analytics service. Each report carries a
 * property dictionary with the message and the name of the calling type. The caller is found by
 * walking the stack from two frames up and skipping frames whose declaring type lives in
 * mscorlib.dll. Extra properties supplied by the caller are merged in without overwriting the
 * built-in keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public class LoggerService : ILoggerService
    {
        private readonly IAnalyticsService _analyticsService;

        public LoggerService(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public virtual string GetLocalAppFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public virtual void LogException(Exception ex, Dictionary<string, string> moreInfo = null)
        {
            if (ex == null) return;

            var caller = GetCallerInfo();

            var properties = new Dictionary<string, string>
            {
                { "message", ex.Message },
                { "caller", caller }
            };

            if (moreInfo != null)
            {
                foreach(var kvp in moreInfo)
                {
                    // TryAdd keeps the existing message and caller entries when moreInfo reuses
                    // those keys, instead of throwing on the duplicates.
                    properties.TryAdd(kvp.Key, kvp.Value);
                }
            }

            // Only a blank Source is replaced, so a source already set on the exception is kept.
            if (string.IsNullOrWhiteSpace(ex.Source))
            {
                ex.Source = caller;
            }

            _analyticsService.TrackHandledExceptions(ex, properties);
        }

        public virtual void LogError(string message, Dictionary<string, string> moreInfo = null)
        {
            var caller = GetCallerInfo();

            var properties = new Dictionary<string, string>
            {
                { "message", message },
                { "caller", caller }
            };

            if (moreInfo != null)
            {
                foreach (var kvp in moreInfo)
                {
                    properties.TryAdd(kvp.Key, kvp.Value);
                }
            }

            // A new exception is created only to carry the message and caller, so it has no thrown
            // stack trace.
            _analyticsService.TrackHandledExceptions(new Exception(message)
            {
                Source = caller
            }, properties);
        }

        public virtual void LogWarning(string message)
        {
        }

        public virtual void LogTrace(string message)
        {
        }

        private string GetCallerInfo()
        {
            try
            {
                Type declaringType;
                // Frame 0 is this method and frame 1 is the Log method, so frame 2 is the code
                // that called logging.
                int skipFrames = 2;

                do
                {
                    MethodBase method = new StackFrame(skipFrames, false).GetMethod();
                    declaringType = method.DeclaringType;

                    // When a method has no declaring type, the method's own name is returned
                    // instead.
                    if (declaringType == null)
                    {
                        return method.Name;
                    }

                    skipFrames++;
                } while (declaringType.Module.Name.Equals("mscorlib.dll", StringComparison.OrdinalIgnoreCase));

                return declaringType.FullName;
            }
            catch
            {
                return "Could not get caller name";
            }
        }
    }
}
