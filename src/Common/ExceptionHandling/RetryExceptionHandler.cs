/*
 * Lets a caller predicate decide for each exception whether to try again. A false answer becomes a
 * rethrow of the original exception.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public class RetryExceptionHandler<TException> : ExceptionHandler<TException> where TException : Exception
	{
		readonly Func<TException, bool> condition;
		
		public RetryExceptionHandler(Func<TException, bool> condition)
		{
			this.condition = condition;
		}
		
		public override ExceptionHandlerResult Handle(Exception ex)
		{
			var shouldRetry = condition((TException)ex);
			return shouldRetry ? ExceptionHandlerResult.Retry : ExceptionHandlerResult.Rethrow;
		}
		
	}
}
