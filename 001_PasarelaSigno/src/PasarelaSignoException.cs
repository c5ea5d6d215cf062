using System;
using System.EnterpriseServices;
using System.Runtime.Serialization;
using PasarelaSigno.Documents;
using PasarelaSigno.Log;
using PasarelaSigno.Properties;
using PasarelaSigno.Proxies;
using System.Net.Security;

namespace PasarelaSigno
{
    /// <summary>
    /// General PasarelaSigno exception
    /// </summary>
    [Serializable]
    public class PasarelaSignoException : Exception
    {
        /// <summary>
        /// Text used by ToString. The default constructor fills it with the framework's default
        /// Message, because no message is passed to the base.
        /// </summary>
        protected string CustomMessage;
        /// <summary>
        /// Reason text that ToString appends in parentheses.
        /// </summary>
        protected virtual string FailureReason => "General PasarelaSigno failure.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaSignoException()
        {
            CustomMessage = Message;
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaSignoException(string customMessage)
            : base(customMessage)
        {
            CustomMessage = customMessage;
        }

        /// <summary>
        /// Constructor with custom message and inner exception.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        /// <param name="exception">Previus thrown exception that caused the present to be thrown</param>
        public PasarelaSignoException(string customMessage, Exception exception)
            : base(customMessage, exception)
        {
            CustomMessage = customMessage;
        }

        /// <summary>
        /// Serialization to ease exception catching from multiple sources and ease errorr lookup.
        /// </summary>
        /// <param name="serializationInfo"></param>
        /// <param name="streamingContext"></param>
        protected PasarelaSignoException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Exception string.
        /// </summary>
        /// <returns>String describing the exception</returns>
        public override string ToString()
        {
            // Formats as "message (reason)". For example, new PasarelaSignoException("Bad
            // id").ToString() gives "Bad id (General PasarelaSigno failure.)". The inner exception
            // and stack trace are left out.
            return string.Format("{0} ({1})", CustomMessage, FailureReason);
        }
    }

    /// <summary>
    /// Exception used to notify that no input is present for a given process.
    /// </summary>
    public class PasarelaSignoNoInputException : PasarelaSignoException
    {
        protected override string FailureReason => "No input to process.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaSignoNoInputException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaSignoNoInputException(string customMessage)
            : base(customMessage)
        {
        }
    }

    /// <summary>
    /// Exception used to notify that the input is not valid.
    /// </summary>
    public class PasarelaSignoBadInputException : PasarelaSignoException
    {
        /// <summary>
        /// If this exception escapes GetResponse and reaches DoService, it is returned as legacy
        /// code "-4".
        /// </summary>
        protected override string FailureReason => "Input is not valid.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaSignoBadInputException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaSignoBadInputException(string customMessage)
            : base(customMessage)
        {
        }

        /// <summary>
        /// Constructor with custom message and inner exception.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        /// <param name="exception">Previus thrown exception that caused the present to be thrown</param>
        public PasarelaSignoBadInputException(string customMessage, Exception exception)
            : base(customMessage, exception)
        {
        }

        /// <summary>
        /// Serialization to ease exception catching from multiple sources and ease errorr lookup.
        /// </summary>
        /// <param name="serializationInfo"></param>
        /// <param name="streamingContext"></param>
        protected PasarelaSignoBadInputException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }

    /// <summary>
    /// Exception used to notify that no proxy could be built for the service supplied in the input.
    /// </summary>
    public class PasarelaSignoBadServiceException : PasarelaSignoException
    {
        /// <summary>
        /// DoService recognises this failure by the text "BadService" in the message. The
        /// parameterless constructor leaves the framework default message, which names this type
        /// and so contains that text.
        /// </summary>
        protected override string FailureReason => "Service is not recognized.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaSignoBadServiceException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaSignoBadServiceException(string customMessage)
            : base(customMessage)
        {
        }
    }
}
