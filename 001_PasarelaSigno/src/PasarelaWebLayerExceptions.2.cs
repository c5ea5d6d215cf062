/*
 * Exceptions for the setup phases: a settings root under PasarelaSignoException, with local,
 * internal and remote branches and two local leaves, plus a serializable registry-update exception
 * that derives from Exception. Settings raises them. It throws the not-found leaf when the
 * timestamp or Platon IP is missing, the unrecognizable leaf when stored settings fail to load,
 * the internal one when the embedded resource fails, and the registry one when writing fails.
 * Service.DoService turns the not-found case into "-2", and the others into its generic error
 * code.
 */
using System;
using System.Runtime.Serialization;

namespace PasarelaSigno
{
	/// <summary>
	/// Root of the settings failures. ToString shows the message and the FailureReason of the most
	/// derived class that overrides it.
	/// </summary>
	public class PasarelaWebSettingsException : PasarelaSignoException
	{
		protected string SettingsFailureReason = "The setup process has failed.";
		public PasarelaWebSettingsException() : base()
		{}
		public PasarelaWebSettingsException(string customMessage) : base(customMessage)
		{}

	}

	/// <summary>
	/// This class declares no FailureReason override, so its own instances report the value
	/// inherited from PasarelaSignoException. Its two subclasses below override it.
	/// </summary>
	public class PasarelaWebLocalSettingsException : PasarelaWebSettingsException
	{
		protected string LocalFailureReason = "The setup has failed in the local phase.";
		public PasarelaWebLocalSettingsException() : base()
		{}
		public PasarelaWebLocalSettingsException(string customMessage) : base(customMessage)
		{}

	}

	public class PasarelaWebInternalSettingsException : PasarelaWebSettingsException
	{
		protected override string FailureReason => "The setup has failed in the internal phase.";
		public PasarelaWebInternalSettingsException() : base()
		{}
		public PasarelaWebInternalSettingsException(string customMessage) : base(customMessage)
		{}

	}

	public class PasarelaWebRemoteSettingsException : PasarelaWebSettingsException
	{
		protected override string FailureReason => "The setup has failed in the remote phase.";
		public PasarelaWebRemoteSettingsException() : base()
		{}
		public PasarelaWebRemoteSettingsException(string customMessage) : base(customMessage)
		{}

	}

	/// <summary>
	/// Settings throws this from its constructor when the loaded document lacks the last-query
	/// timestamp or the Platon IP node.
	/// </summary>
	public class PasarelaWebLocalSettingsNotFoundException : PasarelaWebLocalSettingsException
	{
		protected override string FailureReason => "There are no  settings in the registry.";
		public PasarelaWebLocalSettingsNotFoundException() : base()
		{}
		public PasarelaWebLocalSettingsNotFoundException(string customMessage) : base(customMessage)
		{}

	}
	/// <summary>
	/// Settings wraps any failure to read or parse the registry copy of the settings in this type,
	/// keeping only the original message.
	/// </summary>
	public class PasarelaSignoUnrecognizableLocalSettingsException : PasarelaWebLocalSettingsException
	{
		protected override string FailureReason => "The local settings are corrupted.";
		public PasarelaSignoUnrecognizableLocalSettingsException() : base()
		{}
		public PasarelaSignoUnrecognizableLocalSettingsException(string customMessage) : base(customMessage)
		{}

	}
	/// <summary>
	/// Derives from Exception rather than PasarelaSignoException, so it has no FailureReason. In
	/// Service.DoService it falls through to the general catch and becomes "-6". The protected
	/// constructor supports runtime serialization.
	/// </summary>
	[Serializable]
	public class PasarelaSignoUpdatingRegistryException : Exception
	{
		public PasarelaSignoUpdatingRegistryException() { }
		public PasarelaSignoUpdatingRegistryException(string message) : base(message) { }
		public PasarelaSignoUpdatingRegistryException(string message, Exception inner) : base(message, inner) { }
		protected PasarelaSignoUpdatingRegistryException(
		  SerializationInfo info,
		  StreamingContext context)
			: base(info, context) { }
	}
}
