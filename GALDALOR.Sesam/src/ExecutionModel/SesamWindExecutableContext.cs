/*
 * Shared base for the execution contexts in this code: the load case, the wave-load context and
 * the merge context. It adds Arguments, WorkingDirectory and AppVersionServiceLocatorConfigPath to
 * ExecutableTaskContextBase.
 */
using GALDALOR.BRIX.TaskExecution.ExecutionModel;

namespace GALDALOR.Sesam.ExecutionModel
{
    public class SesamWindExecutableContext : ExecutableTaskContextBase
    {
        public string Arguments { get; set; }

        public string WorkingDirectory { get; set; }

        public string AppVersionServiceLocatorConfigPath { get; set; }

    }
}
