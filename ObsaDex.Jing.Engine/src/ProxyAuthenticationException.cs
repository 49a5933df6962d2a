using System;
using System.Runtime.Serialization;

namespace ObsaDex.Jing.Engine
{
    /// <summary> Exception to be thrown when use authentication with a proxy fails</summary>
    [Serializable]
    public class ProxyAuthenticationException : Exception
    {
        /// <summary> Constructor </summary>
        public ProxyAuthenticationException() { }

        /// <summary> Constructor </summary>
        public ProxyAuthenticationException( string message )
            : base( message ) {}

        /// <summary> Constructor </summary>
        public ProxyAuthenticationException( string message, Exception inner )
            : base( message, inner ) {}

        /// <summary> Constructor </summary>
        protected ProxyAuthenticationException( SerializationInfo info, StreamingContext context )
            : base( info, context ) {}
    }
}
