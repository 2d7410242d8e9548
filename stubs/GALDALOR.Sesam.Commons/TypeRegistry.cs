// Stand-in for the maker's Sesam commons library (GALDALOR.Sesam.Commons.ITypeLookup and
// TypeRegistry): a registry of service instances by the type they are registered under, with the
// lookup of CLR types by name as one such service.
using System;
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons
{
    public interface ITypeLookup
    {
        Type GetType(string typeId);
    }

    public class TypeRegistry
    {
        private static readonly TypeRegistry CurrentRegistry = new TypeRegistry();
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static TypeRegistry Current
        {
            get { return CurrentRegistry; }
        }

        public bool Contains<T>()
        {
            lock (_instances)
                return _instances.ContainsKey(typeof(T));
        }

        public void Register<T>(T instance)
        {
            lock (_instances)
                _instances[typeof(T)] = instance;
        }
    }
}
