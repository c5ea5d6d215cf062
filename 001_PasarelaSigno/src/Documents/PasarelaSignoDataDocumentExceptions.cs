/*
 * Exceptions for data-document failures: a base class under PasarelaSignoException and three
 * subclasses, each overriding FailureReason with its own fixed text. Each class has a
 * parameterless constructor and one taking a custom message, and both pass straight to the base.
 */
namespace PasarelaSigno.Documents
{
	public class PasarelaSignoDataDocumentException : PasarelaSignoException
	{
		protected string DataDocumentFailureReason = "There was an unexpected problem with a data document.";
		public PasarelaSignoDataDocumentException() : base()
		{}
		public PasarelaSignoDataDocumentException(string customMessage) : base(customMessage)
		{}
	}

	/// <summary>
	/// Service.DoService maps this type to the "-5" status, and DoService also throws it itself
	/// when Init has not created the internal request.
	/// </summary>
	public class PasarelaSignoBadRequestSourceException : PasarelaSignoDataDocumentException
	{
		protected override string FailureReason => "The request source is not valid.";
		public PasarelaSignoBadRequestSourceException() : base()
		{}
		public PasarelaSignoBadRequestSourceException(string customMessage) : base(customMessage)
		{}
	}

	/// <summary>
	/// Service.LoadServiceData throws this when copying any field from the parsed input document
	/// into the request fails.
	/// </summary>
	public class PasarelaSignoInvalidDataDocumentException : PasarelaSignoDataDocumentException
	{
		protected override string FailureReason => "The data document does not validate.";
		public PasarelaSignoInvalidDataDocumentException() : base()
		{}
		public PasarelaSignoInvalidDataDocumentException(string customMessage) : base(customMessage)
		{}
	}

	public class PasarelaSignoInvalidAttachmentException : PasarelaSignoDataDocumentException
	{
		protected override string FailureReason => "The attachment is not valid.";
		public PasarelaSignoInvalidAttachmentException() : base()
		{}
		public PasarelaSignoInvalidAttachmentException(string customMessage) : base(customMessage)
		{}
	}
}
