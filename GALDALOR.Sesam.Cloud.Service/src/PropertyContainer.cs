/*
 * An abstract queueable base that holds a list of named Property objects and a dictionary keyed by
 * name for lookups. The dictionary is built on the first lookup and rebuilt from the whole list
 * whenever the list raises CollectionChanged. Writes through the indexer change only the
 * dictionary, not the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using GALDALOR.Sesam.Cloud.Core.Azure;
using GALDALOR.Sesam.Service.Model;


namespace GALDALOR.Sesam.Cloud.Service
{
    [DataContract(IsReference = true)]
    [Serializable]
    public abstract class PropertyContainer : QueueableMessage
    {
        protected PropertyContainer()
        {
            Properties = new ObservableCollection<Property>();
            // The handler is attached only here. A collection assigned later through the setter,
            // or created by data contract deserialization, which skips constructors, has no
            // handler, so changes to it do not refresh the dictionary.
            Properties.CollectionChanged += OnPropertyCollectionChanged;
        }
        
        public bool HasProperty(string propertyName)
        {
            if(_propertyTable == null)
                InitializePropertyTable();
            
            return _propertyTable.ContainsKey(propertyName);  
        }

        public T GetProperty<T>(string propertyName)
        {
            if (!HasProperty(propertyName))
            {
                var msg = string.Format("The object has no property with name {0}", propertyName);
                // An unknown name throws ApplicationException. A stored value of another type
                // fails at the cast below.
                throw new ApplicationException(msg);
            }
            var prop = this[propertyName];
            return (T)prop.Value;
        }

        public Property this[string propertyName]
        {
            get
            {
                if (_propertyTable == null)
                    InitializePropertyTable();

                if(_propertyTable.ContainsKey(propertyName))
                    return _propertyTable[propertyName];
                
                return null;
            }
            set
            {
                if (_propertyTable == null)
                    InitializePropertyTable();

                if (_propertyTable.ContainsKey(propertyName))
                {
                    // The Property is stored under the given key even if its Name differs. It is
                    // not added to Properties, so the entry disappears at the next rebuild from
                    // the list.
                    _propertyTable[propertyName] = value;
                }
                else
                {
                    _propertyTable.Add(propertyName, value);
                }
            }
        }

        private Dictionary<string, Property> _propertyTable;
        
        private void InitializePropertyTable()
        {
            // ToDictionary throws if two properties share a name or a name is null.
            _propertyTable = Properties.ToDictionary(v => v.Name);
        }

        [DataMember]
        public ObservableCollection<Property> Properties { get; set; }

        private void OnPropertyCollectionChanged(object o, NotifyCollectionChangedEventArgs e)
        {
            _propertyTable = Properties.ToDictionary(v => v.Name);
        }
    }
}
