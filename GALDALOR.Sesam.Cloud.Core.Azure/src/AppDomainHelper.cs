using System;
using System.Reflection;
using System.IO;

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
    /// <summary>
    /// This class is used to simplify the creation of host AppDomains which can specify their own 
    /// ApplicationBase. It wraps a System.AppDomain object. One should note that this is a heavy-weight
    /// object, so use it only when necessary.
    /// </summary>
    public class AppDomainHelper
    {
        /// <summary>
        /// Constructs a new instance of the AppDomainHelper class. 
        /// </summary>
        /// <param name="name">The name of the host AppDomain to create</param>
        /// <param name="directory">The location to use for the ApplicationBase directory. This may be null</param>
        /// <param name="shadowCopy">A value indicating whether the host AppDomain should shadow copy its assemblies</param>
        public AppDomainHelper(string name, string directory = null, bool shadowCopy = false)
        {
            AppDomainSetup setup = new AppDomainSetup();
            // When directory is null, the base is the process's current directory at the time of
            // construction, not the executable's location.
            setup.ApplicationBase = directory ?? Directory.GetCurrentDirectory();
            // AppDomainSetup expects the strings "true" or "false" here, not a bool.
            setup.ShadowCopyFiles = shadowCopy ? "true" : "false";
            // The new domain reuses the current domain's evidence. The domain is never unloaded by
            // this class.
            this.AppDomain = System.AppDomain.CreateDomain(name, System.AppDomain.CurrentDomain.Evidence, setup);
        }

        /// <summary>
        /// Gets the created AppDomain 
        /// </summary>
        public System.AppDomain AppDomain {get; private set;}

        /// <summary>
        /// Wraps the 'CreateInstanceAndUnwrap' method of this object's AppDomain
        /// </summary>
        /// <typeparam name="T">The type to create inside this object's AppDomain</typeparam>
        /// <returns>The instance of type T</returns>
        public T Create<T>() where T: MarshalByRefObject
        {
            // The type's assembly is resolved by simple name from the new domain's
            // ApplicationBase, so it must be loadable from there.
            Type type = typeof(T);
            AssemblyName nameOfType = type.Assembly.GetName();
            return (T)this.AppDomain.CreateInstanceAndUnwrap(nameOfType.Name, type.FullName);
        }

        /// <summary>
        /// If the created object is not a T, this returns default(T) instead of throwing, and the
        /// instance stays in the other domain.
        /// </summary>
        public T Create<T>(string asmPath, string typeName)
        {
            var obj = this.AppDomain.CreateInstanceFrom(asmPath, typeName).Unwrap();
            if (obj is T) {
                return (T)obj;
            }
            return default(T);
        }

        public object Create(string asmPath, string typeName)
        {
            return this.AppDomain.CreateInstanceFrom(asmPath, typeName).Unwrap();
        }

    }
}
