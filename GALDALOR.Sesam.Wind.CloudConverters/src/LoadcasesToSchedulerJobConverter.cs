/*
 * Packs a set of load cases into one CloudJob for the "SesamWind" service, holding a single task
 * group with reduction disabled. Each load case becomes one task through
 * SesamWindLoadcaseToSchedulerTaskConverter. An empty sequence still yields a job with one empty
 * group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Wind.ExecutionModel;
using GALDALOR.Sesam.Wind.Utils;

namespace GALDALOR.Sesam.Wind.CloudConverters
{
    public class LoadcasesToSchedulerJobConverter
    {
        public static CloudJob Convert(IEnumerable<SesamWindLoadcase> loadcases)
        {
            var schedulerLoadcases = new CloudJob {Groups = new ObservableCollection<CloudTaskGroup>(), ServiceName = "SesamWind"};

            var loadcaseGroup = new CloudTaskGroup
                               {
                                   Tasks = new ObservableCollection<CloudTask>(),
                                   RunReductionTask = false
                               };
            foreach (var lc in loadcases)
            {
                loadcaseGroup.Tasks.Add(SesamWindLoadcaseToSchedulerTaskConverter.Convert(lc));
                // This is reassigned on every pass, so the group ends up tagged with the last load
                // case's workspace name. With no load cases it is never set.
                loadcaseGroup.ClientReference = NameResolver.GetWorkspaceName(lc.ProjectDirectory);
            }
            schedulerLoadcases.Groups.Add(loadcaseGroup);
            
            return schedulerLoadcases;
        }
    }
}
