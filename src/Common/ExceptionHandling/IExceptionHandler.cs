/*
 * Declares an exception handler: CanHandle tests an exception, Handle returns its
 * ExceptionHandlerResult.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public interface IExceptionHandler
	{
		bool CanHandle(Exception ex);
		ExceptionHandlerResult Handle(Exception ex);
	}
}
