/*
 * Runs an action in a loop and sends any failure to an exception handler. The handler's result
 * decides whether to retry, swallow or rethrow. A finally policy runs once the loop ends.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
    public static class Try
    {
        public static void To(Action action, IExceptionHandler exceptionHandler)
        {
            To(action, exceptionHandler, Finally.Do(() => { }));
        }

        public static void To(Action action, IExceptionHandler exceptionHandler, IFinallyPolicy finallyAction)
        {
            while (true)
            {
                // Reset on each pass so the finally block can tell a retry from a final exit.
                var retry = false;
                try
                {
                    action.Invoke();
                    break;
                }
                catch (Exception ex)
                {
                    // Unclaimed exceptions propagate unchanged, and the finally policy still runs.
                    if (!exceptionHandler.CanHandle(ex))
                        throw;

                    var result = exceptionHandler.Handle(ex);
                    switch (result)
                    {
                        case ExceptionHandlerResult.Retry:
                            retry = true;
                            break;
                        case ExceptionHandlerResult.Rethrow:
                            throw;
                        case ExceptionHandlerResult.Handled:
                            return;
                    }

                    // Covers any result value the switch does not name.
                    if(!retry) throw;
                }
                finally
                {
                    // Skipped on retry, so the policy runs once: after success, after Handled, or
                    // as an exception leaves.
                    if(!retry)
                        finallyAction.Execute();
                }
            }
        }
    }
}
