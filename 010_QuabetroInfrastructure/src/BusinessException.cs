/*
 * An exception that carries a lookup key besides its message. UserMessage returns that key, not
 * the message text.
 */
using System;
using System.Runtime.Serialization;

namespace Quabetro.Infrastructure
{
    [Serializable]
    public class BusinessException : Exception
    {
        private readonly string _exceptionKey;
        // if doing a UI message, use this for resource lookup
        public string UserMessage {get { return _exceptionKey; }}

        /// <summary>
        /// Passes an empty message, so only the key is set.
        /// </summary>
        public BusinessException(string exceptionKey) : this("", exceptionKey)
        {
            
        }

        public BusinessException(string message, string exceptionKey) : base(message)
        {
            _exceptionKey = exceptionKey;
        }

        public BusinessException(string message, Exception inner, string exceptionKey) : base(message, inner)
        {
            _exceptionKey = exceptionKey;
        }

        /// <summary>
        /// The key comes from the argument; nothing is read back from the serialization info for
        /// it.
        /// </summary>
        protected BusinessException(SerializationInfo info, StreamingContext context, string exceptionKey)
            : base(info, context)
        {
            _exceptionKey = exceptionKey;
        }
    }
}
