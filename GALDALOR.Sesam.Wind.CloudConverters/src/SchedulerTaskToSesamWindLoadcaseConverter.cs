/*
 * Rebuilds a SesamWindLoadcase from a CloudTask by copying each task property onto the load-case
 * property of the same name through reflection. It is the reverse of
 * SesamWindLoadcaseToSchedulerTaskConverter.
 */
using System;
using System.Reflection;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Wind.ExecutionModel;
using SesamWindModel;

namespace GALDALOR.Sesam.Wind.CloudConverters
{
    public class SchedulerTaskToSesamWindLoadcaseConverter
    {
        public static SesamWindLoadcase Convert(CloudTask schedulerTask)
        {
            // Model starts as a fresh set-up, so it is only replaced when the task carries a
            // non-null Model value.
            var loadcase = new SesamWindLoadcase {Model = new SesamWindExtensionSetUp()};

            foreach (var prop in schedulerTask.Properties)
            {
                if (prop.Value == null) continue; 
                if (prop.Name.Equals("WorkingDirectory"))
                {
                    // The as-cast turns a non-string value into null rather than throwing.
                    loadcase.WorkingDirectory = prop.Value as string;
                    continue;
                }

                // Names with no public writable property are skipped silently. SetValue still
                // throws if the stored value's type does not fit the property.
                var loadcasePropertyInfo = loadcase.GetType().GetProperty(prop.Name);
                if (loadcasePropertyInfo != null && loadcasePropertyInfo.CanWrite)
                    loadcasePropertyInfo.SetValue(loadcase, prop.Value, null);
            }

            return loadcase;
        }
    }
}
