/*
 * Exception type with the four standard constructors. The [Serializable] attribute and the
 * protected serialization constructor let formatter-based serialization rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace ObsaDex.Jing.Engine
{
    [Serializable]
    public class SettingsCorruptException : Exception
    {
        public SettingsCorruptException() { }
        public SettingsCorruptException( string message ) : base( message ) { }
        public SettingsCorruptException( string message, Exception inner ) : base( message, inner ) { }
        protected SettingsCorruptException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
    }
}
