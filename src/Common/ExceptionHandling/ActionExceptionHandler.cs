/*
 * Runs a caller-supplied action on a matched exception and then reports a fixed result, so one
 * class serves both Do and RethrowAfter.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public class ActionExceptionHandler<TException> : ExceptionHandler<TException> where TException : Exception
	{
		readonly Action<TException> action;
		readonly ExceptionHandlerResult result;

		public ActionExceptionHandler(Action<TException> action, ExceptionHandlerResult result)
		{
			this.action = action;
			this.result = result;
		}

        public override ExceptionHandlerResult Handle(Exception ex)
        {
            // The cast holds only because callers first check CanHandle.
            action((TException)ex);
            return result;
        }
	}
}
