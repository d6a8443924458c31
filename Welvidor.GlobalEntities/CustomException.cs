using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Welvidor.GlobalEntities
{
    /// <summary>
    /// Custom exception is the top exception in our own exceptions hierarchy.
    /// Each exception which is being thrown by our code should be derived from this custom exception.
    /// </summary>
    [Serializable]
    public class CustomException : Exception
    {
        /// <summary>
        /// Needed so the [Serializable] exception can be rebuilt from serialized data, for example
        /// when it crosses an AppDomain boundary; derived exceptions need the same constructor.
        /// </summary>
        public CustomException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public CustomException(string message) :
            base(message)
        {
        }

        public CustomException() : 
            base()
        {
        }
    }
}
