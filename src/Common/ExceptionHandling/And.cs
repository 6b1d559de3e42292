/*
 * Starts a fresh dispatcher, so each call begins an independent rule list.
 */
using System;

namespace CALVILIO.Common.ExceptionHandling
{
	public static class And
	{
		public static OnExceptionExpression<TException> On<TException>() where TException : Exception
		{
			return new OnExceptionExpression<TException>(new ExceptionDispatcher());
		}
	}
}
