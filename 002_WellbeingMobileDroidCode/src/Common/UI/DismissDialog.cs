/*
 * Wraps an AlertDialog so that disposing the wrapper, for example at the end of a using block,
 * dismisses the dialog. Any exception thrown by Dismiss, including one from a null dialog, is
 * written to the console instead of propagating.
 */
using System;
using Android.App;
using Java.Lang;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class DismissDialog : IDisposable
    {
       readonly AlertDialog _progressDialog;

       public DismissDialog(AlertDialog progressDialog)
        {
           _progressDialog = progressDialog;
       }

        public void Dispose()
        {
            try
            {
                _progressDialog.Dismiss();
            }
            catch (System.Exception exception)
            {
                System.Console.WriteLine(exception);
            }
        }
    }
}
