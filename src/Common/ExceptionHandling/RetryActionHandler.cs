/*
 * Counts down a retry budget, sleeping before each answer and asking for a rethrow once the budget
 * is spent.
 */
using System;
using System.Threading;

namespace CALVILIO.Common.ExceptionHandling
{   
	public class RetryActionHandler<TException> : ExceptionHandler<TException> where TException : Exception
	{
		int retries;
		readonly int milisBetweenRetry;
		
		public RetryActionHandler(int retries, int milisBetweenRetry)
		{
			this.retries = retries;
			this.milisBetweenRetry = milisBetweenRetry;
		}
		
		public override ExceptionHandlerResult Handle(Exception ex)
		{
			retries--;
			Thread.Sleep(milisBetweenRetry);
			
			// With retries 2, the first failure leaves 1 and retries, and the second leaves 0 and
			// rethrows. A start of 1 or less rethrows on the first failure.
			if(retries <= 0)
			{
				return ExceptionHandlerResult.Rethrow;
			}
			
			return ExceptionHandlerResult.Retry;
		}
	}
}
