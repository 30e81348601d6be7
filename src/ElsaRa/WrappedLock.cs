using System;

namespace ElsaRa
{
	public class WrappedLock : WrappedLock<object>
	{
		public WrappedLock(Action actionOnLock,
			Action actionOnUnlock) : base(WrapMaybeNull(actionOnLock),
			WrapMaybeNull(actionOnUnlock))
		{
		}

		public IDisposable GetLock()
		{
			//I believe inlining this might lead to a double boxing.
			return GetLock(null);
		}

		private static Action<object> WrapMaybeNull(Action action)
		{
			// The ignored parameter lets a parameterless callback fit the base's Action<object>. A
			// null callback becomes a no-op.
			return unusedParam =>
			{
				if (action != null)
					action();
			};
		}
	}
}
