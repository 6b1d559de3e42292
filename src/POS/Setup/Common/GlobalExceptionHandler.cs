/*
 * Routes unhandled exceptions from the AppDomain and from Windows Forms UI threads to one routine.
 * That routine shows the full exception text, logs it as fatal and asks the application to exit.
 * None of this takes effect until AttachToUnhandledExceptions has been called.
 */
using System;
using System.Windows.Forms;
using CALVILIO.POS.Setup.Common.UI;

namespace CALVILIO.POS.Setup.Common
{
    public class GlobalExceptionHandler
    {
        public void AttachToUnhandledExceptions()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledDomainException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(OnThreadException);
        }

        private void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            HandleUnexpectedException(e.Exception);
        }

        private static void HandleUnexpectedException(Exception ex)
        {
            UIFacade.ShowError(ex.ToString());
            Util.Log.Fatal("Error inesperado", ex);
            Application.Exit();
        }

        private void OnUnhandledDomainException(object sender, UnhandledExceptionEventArgs args)
        {           
            // ExceptionObject is typed as object and need not be an Exception, so any other object
            // is replaced by a generic exception.
            HandleUnexpectedException(args.ExceptionObject as Exception ?? new Exception("Error desconocido"));
        }
    }
}
