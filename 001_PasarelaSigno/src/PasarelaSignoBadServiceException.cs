namespace PasarelaSigno
{
    public class PasarelaSignoBadServiceException : PasarelaSignoException
    {
        /// <summary>
        /// Builds a new instance of the PasarelaSignoBadServiceException class.
        /// </summary>
        public PasarelaSignoBadServiceException()
        {
        }

        /// <summary>
        /// Builds a new instance of the PasarelaSignoBadServiceException class with a custom message.
        /// </summary>
        /// <param name="customMessage">The custom message to use.</param>
        public PasarelaSignoBadServiceException(string customMessage) : base(customMessage)
        {
        }

        protected override string FailureReason => "Service is not recognized.";
    }
}
