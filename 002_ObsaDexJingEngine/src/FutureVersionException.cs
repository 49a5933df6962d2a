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

		public FutureVersionException(string message)
		{
		}

		public FutureVersionException(string message, Exception inner)
		{
		}

		protected FutureVersionException(SerializationInfo info, StreamingContext context)
		{
		}
	}
}
