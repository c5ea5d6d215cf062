using System;
using System.Runtime.Serialization;

namespace PasarelaSigno
{
    public class PasarelaSignoBadInputException : PasarelaSignoException
    {
        /// <summary>
        /// Builds a new instance of the PasarelaSignoBadInputException class.
        /// </summary>
        public PasarelaSignoBadInputException()
        {
        }

        /// <summary>
        /// Builds a new instance of the PasarelaSignoBadInputException class with a custom message.
        /// </summary>
        /// <param name="customMessage">The custom message to use.</param>
        public PasarelaSignoBadInputException(string customMessage) : base(customMessage)
        {
        }

        /// <summary>
        /// Builds a new instance of the PasarelaSignoBadInputException class with a custom message and base exception.
        /// </summary>
        /// <param name="customMessage">The custom message to use.</param>
        /// <param name="exception">The inner exception.</param>
        public PasarelaSignoBadInputException(string customMessage, Exception exception) : base(customMessage, exception)
        {
        }

        /// <summary>
        /// Used when needed to unserialize the instance.
        /// </summary>
        /// <param name="serializationInfo">The serialization information.</param>
        /// <param name="streamingContext">The streaming context.</param>
        protected PasarelaSignoBadInputException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }

        protected override string FailureReason => "Input is not valid.";
    }
}
