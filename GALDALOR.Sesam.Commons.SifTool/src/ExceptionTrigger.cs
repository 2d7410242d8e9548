/*
 * Static helpers that each throw one exception type and never return normally. All but one
 * overload build the message with SIFMethods.Methods from a method label and a status code. The
 * ArgumentException overload that takes a string uses that text as given. SIFToolInputOutput uses
 * them after native calls report a failing status.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    using System;
    using System.IO;

    internal static class ExceptionTrigger
    {
        public static void Trigger_AccessViolationException(int ISTAT, string METHOD)
        {
            throw new System.AccessViolationException(SIFMethods.Methods(METHOD, ISTAT));
        }
        public static void Trigger_ApplicationException(int ISTAT, string METHOD)
        {
            throw new System.ApplicationException(SIFMethods.Methods(METHOD, ISTAT));
        }
        public static void Trigger_ArgumentException(string MESSAGE)
        {
            throw new System.ArgumentException(MESSAGE);
        }
        public static void Trigger_ArgumentException(int ISTAT, string METHOD)
        {
            throw new System.ArgumentException(SIFMethods.Methods(METHOD, ISTAT));
        }
        public static void Trigger_ArgumentNullException(int ISTAT, string METHOD)
        {
            throw new System.ArgumentNullException(SIFMethods.Methods(METHOD, ISTAT));
        }
        public static void Trigger_FileNotFoundException(int ISTAT, string METHOD)
        {
            throw new System.IO.FileNotFoundException(SIFMethods.Methods(METHOD, ISTAT));
        }
    }
}
