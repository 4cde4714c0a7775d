/*
 * Extends the base logger so that trace messages, outside production builds, are also collected in
 * memory and written to a text file in the folder returned by GetLocalAppFolder. The file name is
 * fixed on the first trace call, and each call rewrites the whole file from the buffer. The file
 * therefore holds every trace line since this logger was created, as of the last write that
 * succeeded.
 */
using System.Text;
using WellbeingMobile.Core.Services;
using System;
using System.IO;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Droid.Code.Common.Services
{
    public class LoggerServiceWellbeing : LoggerService, ILoggerService
    {
        private readonly IAppDataService _appDataService;
        /// <summary>
        /// Accumulates all trace lines and also serves as the lock that serialises concurrent
        /// LogTrace calls.
        /// </summary>
        private readonly StringBuilder _log = new StringBuilder();
        private string _logfilename;


        public LoggerServiceWellbeing(IAnalyticsService analyticsService, IAppDataService appDataService)
            : base(analyticsService)
        {
            _appDataService = appDataService;
        }

        public override void LogTrace(string message)
        {
            base.LogTrace(message);

            // The base logger still receives the message in production; only the file copy is
            // skipped.
            if (_appDataService.EnvironmentSettings.Environment == BuildEnvironment.Production)
            {
                return;
            }

            lock (_log)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(_logfilename))
                    {
                        var dateTime = DateTime.Now;
                        // The date and time parts are zero-padded to fixed widths, so file names
                        // sort in chronological order.
                        _logfilename = $"soldenix-{dateTime.Year:0000}-{dateTime.Month:00}-{dateTime.Day:00}-{dateTime.Hour:00}-{dateTime.Minute:00}-{dateTime.Second:00}.txt";
                    }

                    _log.Append(DateTime.Now.ToString() + ": " + message + Environment.NewLine);
                    var filePath = GetLocalAppFolder() + "/" + _logfilename;
                    var json = _log.ToString();
                    // Overwrites the file with the full buffer rather than appending. If the write
                    // fails with an IOException, the line stays in the buffer and reaches the file
                    // on the next successful write.
                    File.WriteAllText(filePath, json);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
