/*
 * Formats a SIF status code into a message by its sign: negative codes use SIFError, positive
 * codes use SIFWarning, and zero gives null.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
   
    public static class SIFMethods
    {
        #region Public Methods

        /// <summary>
        /// Example: ("X", -7336) yields "Error from X - code=-7336 - Text:Reference value is zero
        /// or negative.".
        /// </summary>
        public static string Methods(string method, int code)
        {
            if (code < 0)
                return "Error from " + method + " - code=" + code + " - Text:" + SIFError.SIFErrorCodes(code);
            else
                if (code > 0)
                return "Warning from " + method + " - code=" + code + " - Text:" + SIFWarning.SIFWarningCodes(code);
            else
                return null;
        }

        #endregion Public Methods
    }
}
