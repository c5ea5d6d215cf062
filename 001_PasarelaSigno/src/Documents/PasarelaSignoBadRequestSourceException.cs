/*
 * Thrown by Request's string constructor when its source text cannot be parsed as XML; the second
 * constructor hands a custom message to the base class.
 */
namespace PasarelaSigno.Documents
{
    public class PasarelaSignoBadRequestSourceException : PasarelaSignoDataDocumentException
    {
        protected override string FailureReason => "The request source is not valid.";

        public PasarelaSignoBadRequestSourceException()
        {
        }

        public PasarelaSignoBadRequestSourceException(string customMessage)
            : base(customMessage)
        {
        }
    }
}
