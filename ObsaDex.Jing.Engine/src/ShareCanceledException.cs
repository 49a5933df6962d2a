/*
 * A separate exception type, so a catch block can handle it apart from other errors. Each
 * constructor passes its arguments straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace ObsaDex.Jing.Engine
{
    [Serializable]
    public class ShareCanceledException : Exception
    {
        public ShareCanceledException() { }
        public ShareCanceledException(string message) : base(message) { }
        public ShareCanceledException(string message, Exception inner) : base(message, inner) { }
        protected ShareCanceledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
