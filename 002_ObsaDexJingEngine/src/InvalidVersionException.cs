using System;
using System.Runtime.Serialization;

namespace ObsaDex.Jing.Engine
{
	[Serializable()]
	public class InvalidVersionException : Exception
	{
		public InvalidVersionException()
		{
		}

		public InvalidVersionException(string message)
		{
		}

		public InvalidVersionException(string message, Exception inner)
		{
		}

		protected InvalidVersionException(SerializationInfo info, StreamingContext context)
		{
		}
	}
}
