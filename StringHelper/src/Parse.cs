namespace StringHelper
{
    public static class Parse
    {
        /// <summary>
        /// True when the text is not empty and holds only the characters '0' to '9'.
        /// </summary>
        public static bool IsDigitsOnly(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }
    }
}
