using System;

namespace StringHelper
{
    public static class Change
    {
        public static string ReplaceLastOccurrence(string source, string find, string replace)
        {
            try
            {
                // If find is missing, LastIndexOf gives -1. Remove then throws and the source is
                // returned unchanged.
                int place = source.LastIndexOf(find, StringComparison.Ordinal);
                var result = source.Remove(place, find.Length).Insert(place, replace);
                return result;
            }
            catch
            {
                return source;
            }
        }
    }
}
