using System;
using System.Runtime.Serialization;


/* Common Pasarela Web S/S+I errors:
 * 
 * LibPasarelaWeb::PasarelaWebLayerOk
    Returned when the request's process is successful. You must ask for the response 
			to see if there's any error related to the service operation
 
LibPasarelaWeb::PasarelaWebLayerInitFileNotFound	-1

LibPasarelaWeb::PasarelaWebLayerInputDocumentNotLoaded	-3
 	Returned when the setter methods for SetXmlFile or XmlString are not called 
			or failed to set up the input document. That means that 
				no input is provided and as a consequence there is no request to process;

LibPasarelaWeb::PasarelaWebLayerIncompleteInputData	-4
	Returned when the input document has not the correct format to be 
			processed. This is related, so far, with class A or class B input 
				which means some elements or values of those elements are
					 mandatory to perform the service request. If not provided, this error is returned;

LibPasarelaWeb::PasarelaWebLayerNoInputSource	-5
	Returned when the request process is doing without any input document. 
			To set the input document one of the two methods must be called:
		            SetXmlFile( pathToFile ) or SetXmlString( contents );

LibPasarelaWeb::PasarelaWebLayerNoRegistryData	-2

LibPasarelaWeb::PasarelaWebLayerUnknownError	-6
 	
 */

namespace PasarelaSigno
{
    /// <summary>
    /// Base of the setup failures. The subclasses split them by phase: local, internal and remote.
    /// </summary>
    public class PasarelaWebSettingsException : PasarelaSignoException
    {
        protected override string FailureReason => "The setup process has failed.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaWebSettingsException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaWebSettingsException(string customMessage)
            : base(customMessage)
        {
        }
    }

    /// <summary>
    /// Among the local-phase exceptions, only PasarelaWebLocalSettingsNotFoundException has its own
    /// legacy code in DoService. The others reach its general catch and become "-6".
    /// </summary>
    public class PasarelaWebLocalSettingsException : PasarelaWebSettingsException
    {
        protected override string FailureReason => "The setup has failed in the local phase.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaWebLocalSettingsException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaWebLocalSettingsException(string customMessage)
            : base(customMessage)
        {
        }
    }

    public class PasarelaWebInternalSettingsException : PasarelaWebSettingsException
    {
        protected override string FailureReason => "The setup has failed in the internal phase.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaWebInternalSettingsException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaWebInternalSettingsException(string customMessage)
            : base(customMessage)
        {
        }
    }

    public class PasarelaWebRemoteSettingsException : PasarelaWebSettingsException
    {
        protected override string FailureReason => "The setup has failed in the remote phase.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaWebRemoteSettingsException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaWebRemoteSettingsException(string customMessage)
            : base(customMessage)
        {
        }
    }


    /// <summary>
    /// When this exception reaches DoService, it is returned as legacy code "-2".
    /// </summary>
    public class PasarelaWebLocalSettingsNotFoundException : PasarelaWebLocalSettingsException
    {
        protected override string FailureReason => "There are no  settings in the registry.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaWebLocalSettingsNotFoundException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaWebLocalSettingsNotFoundException(string customMessage)
            : base(customMessage)
        {
        }
    }
    /// <summary>
    /// Exception used to notify that the current local settings are not unrecognizable.
    /// </summary>
    public class PasarelaSignoUnrecognizableLocalSettingsException : PasarelaWebLocalSettingsException
    {
        protected override string FailureReason => "The local settings are corrupted.";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PasarelaSignoUnrecognizableLocalSettingsException()
        {
        }

        /// <summary>
        /// Constructor with custom message.
        /// </summary>
        /// <param name="customMessage">Custom message describing the exception</param>
        public PasarelaSignoUnrecognizableLocalSettingsException(string customMessage)
            : base(customMessage)
        {
        }
    }

    /// <summary>
    /// Exception used to notify that the updating process for the Settings in the registry has failed.
    /// </summary>
    [Serializable]
    public class PasarelaSignoUpdatingRegistryException : Exception
    {
        /// <summary>
        /// This derives from Exception directly, not from PasarelaSignoException. Handlers for
        /// PasarelaSignoException do not catch it, and its ToString has no "(reason)" suffix.
        /// </summary>
        public PasarelaSignoUpdatingRegistryException()
        {
        }

        public PasarelaSignoUpdatingRegistryException(string message)
            : base(message)
        {
        }

        public PasarelaSignoUpdatingRegistryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Together with [Serializable], this lets the exception be serialized and rebuilt on the
        /// other side.
        /// </summary>
        protected PasarelaSignoUpdatingRegistryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
