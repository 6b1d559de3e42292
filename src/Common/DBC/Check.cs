/*
 * Guards preconditions: Require throws a PreconditionException carrying the message whenever its
 * assertion is false.
 */
using System;

namespace CALVILIO.Common.DBC
{
	public static class Check
	{
		public static void Require(bool assertion, string message)
		{
			if (!assertion)
				throw new PreconditionException(message);
		}
	}

	public class PreconditionException : Exception
	{
		public PreconditionException(string message) : base(message)
		{
		}
	}
}
