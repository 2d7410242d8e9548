/*
 * Keeps a process-wide cache of the public types in loaded, non-dynamic assemblies, keyed by full
 * name, and answers lookups by name or by predicate. GetType and GetTypes share one lock and
 * rebuild the cache when it is missing or marked stale. The AssemblyLoad handler and the
 * AssemblyFilter setter mark the cache stale without taking that lock. A load counter read before
 * and after each rebuild keeps the stale flag set when an assembly loads mid-build. The interface
 * method forwards to the static one, so all instances share one cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace GALDALOR.Sesam.Service.Environment.NET
{
    using GALDALOR.Sesam.Commons;

    public class TypeLookup : ITypeLookup
    {
        /// <summary>
        /// Starts true so the first lookup builds the cache; written outside the lock by the setter
        /// and the load handler.
        /// </summary>
        private static bool _cacheNeedsRefresh = true;
        /// <summary>
        /// Bumped on every assembly load; a rebuild compares its value before and after.
        /// </summary>
        private static int _assemblyLoadCount;
        private static readonly object _cacheLock = new object();

        /// <summary>
        /// A deferred Union of per-assembly sequences, so every enumeration re-runs the Union over
        /// the type arrays fetched at build time.
        /// </summary>
        private static IEnumerable<System.Type> _allTypes;
        /// <summary>
        /// Keyed by FullName; one name may map to types from several assemblies.
        /// </summary>
        private static ILookup<string, System.Type> _typeLookup;
        /// <summary>
        /// Null means every loaded assembly is searched.
        /// </summary>
        private static Func<AssemblyName, bool> _assemblyFilter;

        /// <summary>
        ///     Subscriber to assemby load notification from .NET.
        /// </summary>
        static TypeLookup()
        {
            AppDomain.CurrentDomain.AssemblyLoad += _OnAssemblyLoad;
        }

        /// <summary>
        ///     Optional filter that selects which loaded assemblies are searched for types.
        ///     Setting it invalidates the cached lookup table.
        /// </summary>
        public static Func<AssemblyName, bool> AssemblyFilter
        {
            get
            {
                return _assemblyFilter;
            }
            set
            {
                _assemblyFilter = value;
                // The next GetType or GetTypes call rebuilds using the new filter.
                _cacheNeedsRefresh = true;
            }
        }

        System.Type ITypeLookup.GetType(string typeId)
        {
            return GetType(typeId);
        }

        public static System.Type GetType(string typeId)
        {
            System.Type resultType = null;

            lock (_cacheLock)
            {
                if (_typeLookup == null || _cacheNeedsRefresh)
                {
                    InitializeGlobalTypeLookupCache();
                }

                // Checked first because the indexer gives an empty group for a missing key, and
                // First would then throw.
                if (_typeLookup.Contains(typeId))
                {
                    // Assemblies are added last to first, so with A before B in the load list and
                    // both defining X.Y, B's type is returned.
                    resultType = _typeLookup[typeId].First();
                }
            }

            // no luck
            return resultType;
        }

        public static IEnumerable<System.Type> GetTypes(Func<System.Type, bool> query)
        {
            IEnumerable<System.Type> types;

            lock (_cacheLock)
            {
                if (_typeLookup == null || _cacheNeedsRefresh)
                {
                    InitializeGlobalTypeLookupCache();
                }

                // Where is deferred, so the query runs after the lock is released, against the
                // sequence captured here.
                types = _allTypes.Where(query);
            }

            return types;
        }

        private static void InitializeGlobalTypeLookupCache()
        {
            IEnumerable<System.Type> allTypes = null;
            // Read before fetching assemblies, so any load that happens during the build changes
            // the count.
            int loadCount = Volatile.Read(ref _assemblyLoadCount);
            Assembly[] allAssemblies = GetAssemblies();

            for (int i = allAssemblies.Length - 1; i >= 0; --i)
            {
                Assembly assembly = allAssemblies[i];

                // Do no checking dynamic assemblies, they cannot be enumerated
                if (_IsDynamicAssembly(assembly))
                {
                    continue;
                }

                IEnumerable<System.Type> exportedTypes = _GetExportedTypes(assembly);
                // Union drops types already gathered from earlier assemblies.
                allTypes = (allTypes == null) ? exportedTypes : allTypes.Union(exportedTypes);
            }

            // Reached when no assembly passes the filter or every one is dynamic.
            if (allTypes == null)
                allTypes = new System.Type[0];

            // ReSharper disable PossibleMultipleEnumeration
            _typeLookup = allTypes.ToLookup(t => t.FullName, t => t);
            _allTypes = allTypes;
            // ReSharper restore PossibleMultipleEnumeration

            // Cleared only if no assembly loaded during the build, so a concurrent load leaves the
            // flag set and the next call rebuilds.
            _cacheNeedsRefresh = loadCount != Volatile.Read(ref _assemblyLoadCount);
        }

        private static Assembly[] GetAssemblies()
        {
            Assembly[] allAssemblies = AppDomain.CurrentDomain.GetAssemblies();

            if (_assemblyFilter == null)
                return allAssemblies;
            else
                return allAssemblies.Where(asm => _assemblyFilter(asm.GetName())).ToArray();
        }

        private static IEnumerable<System.Type> _GetExportedTypes(Assembly asm)
        {
            IEnumerable<System.Type> exportedTypes;
            try
            {
                // Nulls are filtered here as well as in the catch branch, so both branches yield
                // the same kind of sequence.
                exportedTypes = asm.GetTypes().Where(t => t != null && t.IsPublic);
            }
            catch (ReflectionTypeLoadException exc)
            {
                // Keeps the types that did load; the entries for types that failed are null.
                exportedTypes = exc.Types.Where(t => t != null && t.IsPublic);
            }
            catch (Exception)
            {
                // Any other failure makes the assembly contribute no types.
                exportedTypes = new System.Type[0];
            }

            return exportedTypes;
        }

        private static void _OnAssemblyLoad(object sender, AssemblyLoadEventArgs eventArgs)
        {
            // This handler takes no lock; the count tells a rebuild already under way that it must
            // leave the flag set.
            Interlocked.Increment(ref _assemblyLoadCount);
            // Set after the increment, so a rebuild that sees no count change has already finished
            // its own reads.
            _cacheNeedsRefresh = true;
        }

        private static bool _IsDynamicAssembly(Assembly assembly)
        {
            if (assembly.IsDynamic)
            {
                return true;
            }

            return false;
        }
    }
}
