/*
 * Exception type for a rejected attachment that supplies a fixed FailureReason; the second
 * constructor hands a custom message to the base class.
 */
namespace PasarelaSigno.Documents
{
    public class PasarelaSignoInvalidAttachmentException : PasarelaSignoDataDocumentException
    {
        protected override string FailureReason => "The attachment is not valid.";

        public PasarelaSignoInvalidAttachmentException()
        {
        }

        public PasarelaSignoInvalidAttachmentException(string customMessage)
            : base(customMessage)
        {
        }
    }
}
