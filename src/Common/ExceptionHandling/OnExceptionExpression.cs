/*
 * Forms the second step of the fluent chain. Each method registers one handler for TException on
 * the shared dispatcher and returns that dispatcher, so On can be called again for another type.
 * Because the dispatcher picks the first match, rules for subtypes must be chained before rules
 * for their base types.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public class OnExceptionExpression<TException> where TException : Exception
	{
		private readonly ExceptionDispatcher dispatcher;

		public OnExceptionExpression ( ExceptionDispatcher dispatcher )
		{
			this.dispatcher = dispatcher;
		}

		/// <summary>
		/// With times 3, the action runs at most three times before the exception is rethrown. The
		/// count lives in the handler, so every Try.To call that reuses this dispatcher draws on
		/// the same count.
		/// </summary>
		public ExceptionDispatcher Retry(int times)
		{
			this.dispatcher.Register(new RetryActionHandler<TException>(times, milisBetweenRetry: 0));
			return this.dispatcher;
		}
		
		public ExceptionDispatcher Retry(int times, int milisBetweenRetries)
		{
			this.dispatcher.Register(new RetryActionHandler<TException>(times, milisBetweenRetries));
			return this.dispatcher;
		}
		
		public ExceptionDispatcher RetryWhile(Func<TException, bool> condition)
		{
			this.dispatcher.Register(new RetryExceptionHandler<TException>(condition));
			return this.dispatcher;
		}
		
		public ExceptionDispatcher Throw(Func<TException, Exception> translator)
		{
			this.dispatcher.Register(new ThrowExceptionHandler<TException>(translator));
			return this.dispatcher;
        }

		public ExceptionDispatcher Do(Action<TException> action)
		{
			this.dispatcher.Register(new ActionExceptionHandler<TException>(action, ExceptionHandlerResult.Handled));
			return this.dispatcher;
        }

		/// <summary>
		/// Unlike Do, the original exception still propagates after the action runs.
		/// </summary>
		public ExceptionDispatcher RethrowAfter(Action<TException> action)
		{
			this.dispatcher.Register(new ActionExceptionHandler<TException>(action, ExceptionHandlerResult.Rethrow));
			return this.dispatcher;
        }
	}
}
