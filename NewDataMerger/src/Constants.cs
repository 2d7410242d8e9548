/*
 * Holds the space and tab characters used to split file lines.
 */
namespace NewDataMerger
{
    public static class Constants
    {
        public static readonly char[] WindDateFileSeparator = { ' ', '\t' };
    }
}
