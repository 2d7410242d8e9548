/*
 * Configures log4net once, on first use of the factory, from LoggerConfiguration.xml beside the
 * application or else in the working directory, then hands out loggers by name or type. The
 * converter writes the system temp folder into log patterns, and each read of that folder also
 * prints it to the console.
 */
using System;
using System.IO;
using log4net;
using log4net.Config;
using log4net.Util;

namespace Logger
{
    public class SpecialFolderPatternConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            writer.Write(LoggerFactory.LogOutputFolder);
        }
    }

    public static class LoggerFactory
    {
        static LoggerFactory()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "\\LoggerConfiguration.xml";

            // The fallback path is relative, so it resolves against the current working directory.
            FileInfo configFile = File.Exists(path) ? new FileInfo(path) : new FileInfo("LoggerConfiguration.xml");
            XmlConfigurator.ConfigureAndWatch(configFile);
        }

        public static string LogOutputFolder
        {
            get
            {
                Console.WriteLine("Log Output Folder: {0}: ", Path.GetTempPath());
                return Path.GetTempPath();
            }
        }

        public static ILog GetLogger(string loggerName)
        {
            return LogManager.GetLogger(loggerName);
        }

        public static ILog GetLogger(Type type)
        {
            // ToString gives the namespace-qualified name, such as "Logger.LoggerFactory".
            return LogManager.GetLogger(type.ToString());
        }

    }
}
