/*
 * Base for typed handlers: it claims TException or any subclass of it and leaves the reaction to
 * subclasses.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public abstract class ExceptionHandler<TException> : IExceptionHandler where TException : Exception
	{
		public abstract ExceptionHandlerResult Handle (Exception ex);

		public bool CanHandle (Exception ex)
		{
			return typeof(TException).IsAssignableFrom(ex.GetType());
		}
	}
}
