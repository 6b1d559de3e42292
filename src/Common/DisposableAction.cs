using System;

namespace CALVILIO.Common
{
	/// <summary>
	/// Runs its action when disposed.
	/// </summary>
	public class DisposableAction : IDisposable
	{
		readonly Action action;

		public DisposableAction(Action action)
		{
			this.action = action;
		}

		public void Dispose()
		{
			action();
		}
	}
}
