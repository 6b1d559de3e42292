using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CALVILIO.POS.Setup.Common.UI
{
    public static class UIFacade
    {
        /// <summary>
        /// Shows the wait form while the action runs off the UI thread; the action gets the form, to
        /// own and invoke the dialogs it opens. The action's exception is rethrown here.
        /// </summary>
        public static void ShowWaitFormWhileRunning(string message, Action<WaitForm> action)
        {
            Exception error = null;
            using (var waitForm = new WaitForm(message))
            {
                waitForm.Shown += (sender, e) => Task.Run(() =>
                {
                    try
                    {
                        action(waitForm);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        waitForm.BeginInvoke(new Action(waitForm.Close));
                    }
                });
                waitForm.ShowDialog();
            }

            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public static void ShowError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowError(string format, params object[] args)
        {
            ShowError(string.Format(format, args));
        }
    }
}
