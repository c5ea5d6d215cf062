/*
 * Thrown by Request's string constructor when the parsed XML fails IsDocumentValid; the second
 * constructor hands a custom message to the base class.
 */
namespace PasarelaSigno.Documents
{
    public class PasarelaSignoInvalidDataDocumentException : PasarelaSignoDataDocumentException
    {
        protected override string FailureReason => "The data document does not validate.";

        public PasarelaSignoInvalidDataDocumentException()
        {
        }

        public PasarelaSignoInvalidDataDocumentException(string customMessage)
            : base(customMessage)
        {
        }
    }
}
