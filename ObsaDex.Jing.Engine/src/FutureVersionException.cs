/*
 * Signals settings saved in a newer format; LauncherSettings.LoadSettings throws it when the
 * Version attribute exceeds the version it knows.
 */
using System;
using System.Runtime.Serialization;

namespace ObsaDex.Jing.Engine
{
	[Serializable()]
	public class FutureVersionException : Exception
	{
		public FutureVersionException()
		{
		}

		public FutureVersionException(string message) : base(message)
		{
		}

		public FutureVersionException(string message, Exception inner) : base(message, inner)
		{
		}

		protected FutureVersionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
