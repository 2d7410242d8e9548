/*
 * Flattens a SesamWindLoadcase into a CloudTask. Every public property that can be both read and
 * written becomes a named Property entry, and the task is tagged with the project's workspace
 * name.
 */
using System;
using System.Reflection;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Wind.ExecutionModel;
using GALDALOR.Sesam.Wind.Utils;
using Property = GALDALOR.Sesam.Cloud.Service.Property;

namespace GALDALOR.Sesam.Wind.CloudConverters
{
    public class SesamWindLoadcaseToSchedulerTaskConverter
    {
        public static CloudTask Convert(SesamWindLoadcase lc)
        {
            var loadcaseJob = new CloudTask();
                                           
            foreach (var prop in lc.GetType().GetProperties())
            {
                if (!prop.CanRead || !prop.CanWrite)
                    continue;
                // A null Model or Combination is left out entirely, while other nulls become an
                // empty string on the next line.
                if (prop.Name == "Model" && prop.GetValue(lc, null) == null)
                    continue;
                if (prop.Name == "Combination" && prop.GetValue(lc, null) == null)
                    continue;
                var schedulerProperty = new Property {Name = prop.Name, Value = prop.GetValue(lc, null) ?? ""};
                if (schedulerProperty.Name.Equals("UniqueId"))
                {
                    // UniqueId must hold a GUID string. Guid.Parse throws FormatException
                    // otherwise, including when a null id was turned into an empty string.
                    loadcaseJob.TaskId =  Guid.Parse(schedulerProperty.Value.ToString());
                }
                loadcaseJob.Properties.Add(schedulerProperty);
            }
            loadcaseJob.ClientReference = NameResolver.GetWorkspaceName(lc.ProjectDirectory);
            return loadcaseJob;
        }
    }
}
