/*
 * Serializable exception for an unacceptable version, with the four usual constructors; the
 * protected one rebuilds it from serialized data.
 */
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

		public InvalidVersionException(string message) : base(message)
		{
		}

		public InvalidVersionException(string message, Exception inner) : base(message, inner)
		{
		}

		protected InvalidVersionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
