using System;
using System.Runtime.Serialization;

namespace PasarelaSigno
{
    /// <summary>
    /// Serves as base class for error and exception managenent in PasarelaSigno.
    /// </summary>
    [Serializable]
    public class PasarelaSignoException : Exception
    {
        /// <summary>
        /// Builds a new instance of the PasarelaSignoException class.
        /// </summary>
        public PasarelaSignoException() : base(null)
        {
            CustomMessage = this.Message;
        }

        /// <summary>
        /// Builds a new instance of the PasarelaSignoException class with a custom message.
        /// </summary>
        /// <param name="customMessage">The custom message to use.</param>
        public PasarelaSignoException(string customMessage) : base(customMessage)
        {
            CustomMessage = customMessage;
        }

        /// <summary>
        /// Builds a new instance of the PasarelaSignoException class with a custom message and base exception.
        /// </summary>
        /// <param name="customMessage">The custom message to use.</param>
        /// <param name="exception">The inner exception.</param>
        public PasarelaSignoException(string customMessage, Exception exception) : base(customMessage, exception)
        {
            CustomMessage = customMessage;
        }

        /// <summary>
        /// Used when needed to unserialize the instance.
        /// </summary>
        /// <param name="serializationInfo">The serialization information.</param>
        /// <param name="streamingContext">The streaming context.</param>
        protected PasarelaSignoException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", CustomMessage, FailureReason);
        }

        protected string CustomMessage;
        protected virtual string FailureReason => "General PasarelaSigno failure.";
    }
}
