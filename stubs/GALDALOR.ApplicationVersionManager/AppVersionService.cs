// Stand-in for the maker's application version manager (GALDALOR.ApplicationVersionManager.Core):
// it tells where the installed Sesam programs are. It reads a plain XML registry of installed
// programs: by default ApplicationVersions.xml beside this assembly, or the file an
// XmlDataContext names. The file:
//
//   <Applications>
//     <Application Name="Sestra" Version="10.16.0" ExeFilePath="SesamPrograms/Sestra.exe" />
//     <Application Name="Framework" Version="3.7.0" ExeFilePath="C:\Sesam\Framework.exe" Default="true" Platform="x64" />
//   </Applications>
//
// Name, Version and ExeFilePath are required; a relative ExeFilePath is taken from the folder of
// the registry file. Among entries of one name (compared without case) the default one is the
// entry marked Default="true", else the first listed. Platform is optional. A missing file lists
// no program; a file that can't be read gives an ApplicationException (callers retry those).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace GALDALOR.ApplicationVersionManager.Core
{
    public static class AppVersionServiceLocator
    {
        public const string RegistryFileName = "ApplicationVersions.xml";

        // CodeBase is where the assembly was installed, also when the host runs a shadow copy.
        private static readonly AppVersionService DefaultService = new AppVersionService(new XmlDataContext(Path.Combine(
            Path.GetDirectoryName(new Uri(typeof(AppVersionServiceLocator).Assembly.CodeBase).LocalPath), RegistryFileName)));

        public static AppVersionService Default
        {
            get { return DefaultService; }
        }
    }

    public class XmlDataContext
    {
        private readonly string _path;

        public XmlDataContext(string path)
        {
            _path = path;
        }

        /// <summary>Reads the registry file anew, so programs registered since are found.</summary>
        internal List<InstalledApplication> ReadApplications()
        {
            if (!File.Exists(_path))
                return new List<InstalledApplication>();
            try
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(_path));
                return XDocument.Load(_path).Root.Elements("Application").Select(e => new InstalledApplication
                {
                    Name = (string)e.Attribute("Name"),
                    VersionNumber = (string)e.Attribute("Version"),
                    ExeFilePath = Path.Combine(folder, (string)e.Attribute("ExeFilePath")),
                    Platform = (string)e.Attribute("Platform"),
                    IsDefault = (bool?)e.Attribute("Default") ?? false
                }).ToList();
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException || ex is UnauthorizedAccessException)
            {
                throw new ApplicationException("The application registry " + _path + " cannot be read: " + ex.Message, ex);
            }
        }
    }

    public class AppVersionService
    {
        public AppVersionService(XmlDataContext dataContext)
        {
            AppVersionSearcher = new AppVersionSearcher(dataContext);
        }

        public AppVersionSearcher AppVersionSearcher { get; private set; }
    }

    public class InstalledApplication
    {
        internal string Name { get; set; }
        public string VersionNumber { get; internal set; }
        public string ExeFilePath { get; internal set; }
        internal string Platform { get; set; }
        internal bool IsDefault { get; set; }
    }

    public class AppVersionSearcher
    {
        private readonly XmlDataContext _dataContext;

        internal AppVersionSearcher(XmlDataContext dataContext)
        {
            _dataContext = dataContext;
        }

        /// <summary>The default installation of the application, or null when it is not listed.</summary>
        public InstalledApplication GetDefaultApplication(string name)
        {
            return DefaultOf(_dataContext.ReadApplications().Where(a => SameText(a.Name, name)).ToList());
        }

        /// <summary>
        /// The exe of the application in the version asked for (the default one when no version
        /// is given) for the platform asked for, or null when none is listed. The registry names
        /// the exe itself, so defaultExecutable is not needed to find it.
        /// </summary>
        public string GetExecutablePath(string application, string version, string platform, string defaultExecutable)
        {
            var candidates = _dataContext.ReadApplications().Where(a => SameText(a.Name, application)
                && (string.IsNullOrEmpty(platform) || string.IsNullOrEmpty(a.Platform) || SameText(a.Platform, platform))).ToList();
            InstalledApplication found = string.IsNullOrEmpty(version)
                ? DefaultOf(candidates)
                : candidates.FirstOrDefault(a => a.VersionNumber == version);
            return found == null ? null : found.ExeFilePath;
        }

        private static InstalledApplication DefaultOf(List<InstalledApplication> applications)
        {
            return applications.FirstOrDefault(a => a.IsDefault) ?? applications.FirstOrDefault();
        }

        private static bool SameText(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
