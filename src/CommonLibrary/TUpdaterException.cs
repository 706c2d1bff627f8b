/*
 * An exception that carries a user-facing message and a technical detail. ErrorUserMessage
 * combines the two for display.
 */
namespace TUpdater.CommonLibrary
{
    public class TUpdaterException(string userMessage, string errorMessage) : Exception
    {
        public string ErrorMessage { get; set; } = errorMessage;
        public string UserMessage { get; set; } = userMessage;

        public string ErrorUserMessage
        {
            get
            {
                // An empty detail gives the user message alone; otherwise the two are joined on a
                // newline.
                if (ErrorMessage != string.Empty)
                {
                    return UserMessage + "\n" + ErrorMessage;
                }

                return UserMessage;
            }
        }
    }
}
