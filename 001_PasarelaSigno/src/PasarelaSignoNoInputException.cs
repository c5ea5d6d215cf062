namespace PasarelaSigno
{
    public class PasarelaSignoNoInputException : PasarelaSignoException
    {
        /// <summary>
        /// Builds a new instance of the PasarelaSignoNoInputException class.
        /// </summary>
        public PasarelaSignoNoInputException()
        {
        }

        /// <summary>
        /// Builds a new instance of the PasarelaSignoNoInputException class with a custom message.
        /// </summary>
        /// <param name="customMessage">The custom message to use.</param>
        public PasarelaSignoNoInputException(string customMessage) : base(customMessage)
        {
        }

        protected override string FailureReason => "No input to process.";
    }
}
