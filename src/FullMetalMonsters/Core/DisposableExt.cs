/*
 * Create wraps an action as an IDisposable that runs the action on Dispose and then drops it.
 * BoolDisposable only records that Dispose was called.
 */
using System;

namespace FullMetalMonsters.Core
{
	public static class DisposableExt
	{
		private class ActionDisposable : IDisposable
		{
			private Action _handler;

			public ActionDisposable(Action handler)
			{
				_handler = handler;
			}

			public void Dispose()
			{
				_handler();
				_handler = null;
			}
		}

		public class BoolDisposable : IDisposable
		{
			public void Dispose()
			{
				Disposed = true;
			}

			public bool Disposed { get; private set; }
		}

		public static IDisposable Create( Action onDispose )
		{
			return new ActionDisposable( onDispose );
		}
	}
}
