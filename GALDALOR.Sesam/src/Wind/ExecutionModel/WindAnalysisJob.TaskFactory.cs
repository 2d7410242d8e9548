using System;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.ExecutionModel;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    public partial class WindAnalysisJob
    {
        internal static partial class TaskFactory
        {
            internal static IExecutableTask CreateStandardAnalysisTask()
            {
                Log.Info("Start creating new CompositeExecutableTask");

                var wajacTask = new ConditionalTask<SesamWindLoadcase>
                {
                    If = WajacIsRequired,
                    Then = new WajacTask { Name = "Run Wajac" }
                };

                var mergerTask = new ConditionalTask<SesamWindLoadcase>
                {
                    If = MergerIsRequired,
                    Then = new WindMergeTask { Name = "Merge wind loads" }
                };

                var sestraTask = new ConditionalTask<SesamWindLoadcase>
                {
                    If = SestraIsRequired,
                    Then = new SestraTask { Name = "Run Sestra" }
                };

                // Pile-soil path: reduction to a super-element, soil data, Splice, then retracking.
                var sestraReductionTask = new ConditionalTask<SesamWindLoadcase>
                {
                    If = SestraReductionIsRequired,
                    Then = new SestraTask { Name = "Run Sestra reduction", ShallRunSpliceReduction = true }
                };

                var gensodTask = new ConditionalTask<SesamWindLoadcase>
                {
                    If = GensodIsRequired,
                    Then = new GensodTask { Name = "Run Gensod" }
                };

                var spliceTask = new ConditionalTask<SesamWindLoadcase>
                {
                    If = SpliceIsRequired,
                    Then = new SpliceTask { Name = "Run Splice" }
                };

                var sestraRetrackingTask = new ConditionalTask<SesamWindLoadcase>
                {
                    If = SestraRetrakingIsRequired,
                    Then = new SestraTask { Name = "Run Sestra retracking", ShallRunRetracking = true }
                };

                var frameworkTask = new ConditionalTask<SesamWindLoadcase>
                {
                    If = FrameworkIsRequired,
                    Then = new FrameworkTask { Name = "Run Framework" }
                };

                // Each step is skipped when its loadcase flag is false.
                var executionTask = new CompositeExecutableTask(wajacTask, mergerTask, sestraTask, sestraReductionTask, gensodTask, spliceTask, sestraRetrackingTask, frameworkTask);

                Log.Info("Created new CompositeExecutableTask");

                return executionTask;
            }
        }
    }
}
