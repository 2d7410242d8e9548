using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace GALDALOR.Sesam.Cloud.Core.Azure {
    public static class TypeLookup {

        private static Boolean _cacheNeedsRefresh = true;

        private static Int32 _assemblyLoadCount;
        
        /// <summary>
        ///    Custom lock object used to coordinate all access to the static type lookup 
        ///    cache.
        /// </summary>
        /// <remarks>
        ///    Instead of having all access to the type lookup cache specified globally
        ///    on an uninspected lock object, we instead apply a custom lock object for
        ///    the purpose of synchonizing access. The reference to lock object is not
        ///    exposed externally, restricting access to internal code only. The primary
        ///    benefit here is manifold including improved code isolation, explicit 
        ///    declaration of intent, specified lock scope and ease of maintenance, to
        ///    name a few.
        /// </remarks>
        private static readonly Object CacheLock = new object();
        /// <summary>
        ///    Stores all referenced types across all loaded assemblies. Types are globally
        ///    available and loaded lazily on the first access. The cache should be purged
        ///    whenever assemblies are unloaded or replaced manually.
        /// </summary>
        private static IEnumerable<Type> _allTypes;
        /// <summary>
        ///    Provides an indexed lookup for all known types by their FullName.
        /// </summary>
        private static ILookup<string, Type> _typeLookup;

        /// <summary>
        ///    Gets or sets the filter that is applied on assemblies to be inspected.
        /// </summary>
        /// <remarks>
        ///    The AssemblyFilter is evaluated against an assembly name and should return
        ///    a boolean that indicates whether or not the assembly should be included
        ///    in the inspection.
        /// </remarks>
        /// <value>
        ///    The assembly filter.
        /// </value>
        public static Func<AssemblyName, bool> AssemblyFilter
        {
            get
            {
                return _assemblyFilter;
            }
            set
            {
                // Only marks the cache stale; the rebuild happens lazily on the next lookup.
                _assemblyFilter = value;
                ///    Since the assembly filter has been updated, we need to similarly rebuild
                ///    the cache to account for the modified filter.
                _cacheNeedsRefresh = true;
            }
        }

        private static Func<AssemblyName, Boolean> _assemblyFilter;

        /// <summary>
        /// Any assembly loaded after this point marks the cache stale so its types are found on the
        /// next lookup.
        /// </summary>
        static TypeLookup() {
            ///    Hook into the AssemblyLoad app domain event to detect whenever new 
            ///    assemblies are loaded.
            AppDomain.CurrentDomain.AssemblyLoad += _OnAssemblyLoad;
        }

        /// <summary>
        ///    Returns a type object represented by the given name or null if not found.
        /// </summary>
        /// <remarks>
        ///    The given name must be the type's full name, including its namespace.
        /// </remarks>
        /// <param name="typeId">
        ///    The name of the type to retrieve
        /// </param>
        /// <returns>
        ///    The resolved type that corresponds to the given name.
        /// </returns>
        public static Type GetType ( String typeId )
        {
            var type = default(Type);
            /// Synchronize access to the static type lookup cache.
            lock(CacheLock)
            {
                var isTypeLookupCacheEmpty = _typeLookup == null;
                // Rebuilds under the lock so only one thread repopulates the cache and readers
                // never see a half-built lookup.
                if (isTypeLookupCacheEmpty || _cacheNeedsRefresh)
                {
                    InitializeGlobalTypeLookupCache();
                }

                // A full name can map to several types when assemblies repeat a name; the first
                // one found is returned, otherwise null.
                if (_typeLookup.Contains(typeId))
                {
                    type = _typeLookup[typeId].First();
                }
            }

            return type;
        }

        /// <summary>
        ///    Gets a list of all types that satisfy the given predicate.
        /// </summary>
        /// <param name="query">
        ///    The predicate to apply when evaluating types against.
        /// </param>
        /// <returns>
        ///    The types that satisfy the given predicate.
        /// </returns>
        public static IEnumerable<Type> GetTypes ( Func<Type, Boolean> query )
        {
            var types = default(IEnumerable<Type>);
            lock(CacheLock)
            {
                var isTypeLookupCacheEmpty = _typeLookup == null;
                if (isTypeLookupCacheEmpty || _cacheNeedsRefresh)
                {
                    InitializeGlobalTypeLookupCache();
                }
            
                // Where is deferred, so the query runs after the lock is released and against the
                // enumerable captured here; a later rebuild replaces the field but not this
                // result.
                types = _allTypes
                            .Where(query);
            }

            return types;
        }

        /// <summary>
        ///    Initializes and populates the global type lookup cache.
        /// </summary>
        private static void InitializeGlobalTypeLookupCache()
        {
            var types = default(IEnumerable<Type>);
            var loadCount = Volatile.Read(ref _assemblyLoadCount);
            var assemblies = GetAssemblies();
            // Walks from the last loaded assembly backwards, so with duplicate full names the most
            // recently loaded assembly's type comes first in the lookup.
            for (var index = assemblies.Length - 1; index >= 0; index--)
            {
                var assembly = assemblies[index];
                if (_IsDynamicAssembly(assembly))
                {
                    ///    Skip inspection of dynamic assemblies since they're actually built
                    ///    but not fully loaded into the AppDomain.
                    continue;
                }
                
                var exportedTypes = GetExportedTypes ( assembly );
                // Union removes the same Type appearing twice but keeps distinct types that share
                // a full name.
                types = types == null ? exportedTypes : types.Union(exportedTypes);
            }
            
            // With no inspectable assemblies the cache is empty rather than null, so lookups
            // return null instead of throwing.
            if (types == null) types = new Type[0];
            // ToLookup enumerates the whole union chain once here; _allTypes keeps the unevaluated
            // chain and re-enumerates it on every GetTypes call.
            _typeLookup = types.ToLookup(t => t.FullName);
            _allTypes = types;
            // Cleared last, and only if no assembly loaded during the build, so a failure or a
            // concurrent load leaves the flag set and the next call retries.
            _cacheNeedsRefresh = loadCount != Volatile.Read(ref _assemblyLoadCount);
        }

        /// <summary>
        ///    Gets a list of assemblies within the current application domain.
        /// </summary>
        /// <returns>
        ///    The list of assemblies loaded within the current application domain.
        /// </returns>
        /// <remarks>
        ///    The list of assemblies returned are filtered against the AssemblyFilter
        ///    of this class. Only assemblies that satisfy the filter predicate are
        ///    included in the returned list.
        /// </remarks>
        private static Assembly[] GetAssemblies()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // A null filter means every loaded assembly is inspected.
            if (_assemblyFilter == null) return assemblies;
            
            return assemblies
                        .Where(asm => _assemblyFilter(asm.GetName()))
                        .ToArray();
        }

        /// <summary>
        ///    Gets the types declared publicly in a given assembly.
        /// </summary>
        /// <param name="asm">
        ///    The assembly to examine.
        /// </param>
        /// <returns>
        ///    The types declared as public in the given assembly.
        /// </returns>
        private static IEnumerable<Type> GetExportedTypes ( Assembly asm )
        {
            try
            {
                // The Where is deferred, but GetTypes itself runs here, so its load exceptions are
                // caught below.
                var exportedTypes = asm
                                        .GetTypes()
                                        .Where(t => t != null && t.IsPublic);
                return exportedTypes;
            }
            catch (ReflectionTypeLoadException rtle)
            {
                ///    A ReflectionTypeLoadException is thrown when some of the types within
                ///    an assembly cannot be loaded; the types that did load are kept.
                var loadedTypes = rtle
                                    .Types
                                    .Where(t => t != null && t.IsPublic);
                return loadedTypes;
            }
            catch
            {
                ///    Issue reading the types within this assembly. Exclude.
                return new Type[0];
            }
        }

        /// <summary>
        ///    Handles notifications of added assemblies to the current appliction domain.
        /// </summary>
        private static void _OnAssemblyLoad ( Object sender, AssemblyLoadEventArgs eventArgs )
        {
            // Runs on the loading thread without taking the lock; the flag is only a hint that the
            // next lookup must rebuild.
            Interlocked.Increment(ref _assemblyLoadCount);
            _cacheNeedsRefresh = true;
        }

        /// <summary>
        ///    Indicates whether or not a given assemby is dynamic.
        /// </summary>
        /// <param name="assembly">
        ///    The assembly to examine.
        /// </param>
        /// <returns>
        ///    True if the assembly is dynamic, otherwise false.
        /// </returns>
        /// <remarks>
        ///    A dynamic assembly is generated at run-time and not loaded directly into the
        ///    current application assembly. As a result, the assembly cannot be inspected
        ///    using refelection in the same way that other loaded assemblies can.
        /// </remarks>
        private static Boolean _IsDynamicAssembly ( Assembly assembly )
        {
            if(assembly.IsDynamic) return true; ///    Dynamic
                
            return false;
        }
    }
}
