/*
 * Keeps an ordered list of handlers and lets the first one that claims an exception answer for it.
 * On lets further rules be chained fluently onto the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVILIO.Common.ExceptionHandling
{
	public class ExceptionDispatcher : IExceptionHandler
	{
		readonly List<IExceptionHandler> policies = new List<IExceptionHandler>();
		
		public bool CanHandle(Exception ex)
		{
			return this.policies.Any(p => p.CanHandle(ex));
		}

		public ExceptionHandlerResult Handle(Exception ex)
		{
			// Registration order decides priority, and First throws when nothing matches, so
			// Try.To checks CanHandle before calling.
			return policies.First( p => p.CanHandle(ex)).Handle(ex);
		}

		public OnExceptionExpression<TException> On<TException>() where TException : Exception
		{
			return new OnExceptionExpression<TException>(this);
		}
		
		public void Register(IExceptionHandler handler)
		{
			policies.Add(handler);
		}
	}
}
