/*
 * Defines the task-name constants and two DAG definitions built on DynamicDagBase, each giving a
 * name and a flow of steps. The extraction DAG has an empty linear flow. The ingest DAG builds an
 * ordered list and wraps it in a LinearFlow: validation, then zero to two load tasks, then dbtv2,
 * pre, the PMT flow and QM. Which load tasks appear depends on the ingest parameters held in the
 * shared context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags
{
    public static class DynamicDagTaskNames
    {
        /// <summary>
        /// Step identifiers passed as the first argument of PipelineTask. The dbt step below is
        /// built with the literal "dbtv2" instead of Dbt.
        /// </summary>
        public static readonly string Init            = "init";
        public static readonly string Load            = "load";
        public static readonly string Prepare         = "pre";
        public static readonly string LoadQuery       = "load_query";
        public static readonly string Dbt             = "dbt";
        public static readonly string Pmt             = "pmt";
        public static readonly string Qm              = "qm";
        public static readonly string Clone           = "clone";
        public static readonly string StartAndWaitExtraction = "start_and_wait_extraction";
        public static readonly string StartScheduledTask      = "start_scheduled_task";
    }
    
    public class ExtractionDynamicDag : DynamicDagBase
    {
        public ExtractionDynamicDag(DynamicDagContext context)
            : base(context)
        {
        }

        protected override string Name => "Extract";

        protected override Flow GetFlow()
        {
            // No child flows, so this DAG contributes no steps of its own.
            return new LinearFlow(Array.Empty<Flow>());
        }
    }
    
    public class IngestDynamicDag : DynamicDagBase
    {
        /// <summary>
        /// Kept as the ingest-specific type because the base constructor takes a DynamicDagContext,
        /// and IngestParams is read from this subtype.
        /// </summary>
        private readonly IngestDynamicDagContext _ingestContext;

        public IngestDynamicDag(IngestDynamicDagContext context)
            : base(context)
        {
            _ingestContext = context;
        }

        protected override string Name => "Ingest";

        protected override Flow GetFlow()
        {
            return new LinearFlow(GetTasks());
        }

        protected IEnumerable<Flow> GetTasks()
        {
            // The order of the adds is the order of the steps in the LinearFlow. Validation must
            // come first, and the loads must come before the dbt, prepare, PMT and QM steps.
            var flows = new List<Flow>();

            flows.Add(new PipelineTask(
                DynamicDagTaskNames.Init,
                new PreValidationTask(_ingestContext))
            );

            // May add nothing. In that case dbtv2 directly follows init.
            foreach (var loadTask in GetLoadTasks())
                flows.Add(loadTask);

            flows.Add(new PipelineTask(
                "dbtv2",
                new RunDbtPodOptions(_ingestContext)
            ));

            flows.Add(new PipelineTask(
                DynamicDagTaskNames.Prepare,
                new RunPrepareOptions(_ingestContext)
            ));

            flows.Add(new RunPmtFlow(_ingestContext));

            flows.Add(new PipelineTask(
                DynamicDagTaskNames.Qm,
                new RunQmOptions(_ingestContext))
            );

            return flows;
        }
        
        /// <summary>
        /// With ScanBlobStore = false, yields one Automatic load. Otherwise the File flag yields a
        /// Rebuild load, and the Query flag with at least one datasource id yields a Reload query
        /// load. For example, File|Query with two ids gives two tasks.
        /// </summary>
        private IEnumerable<PipelineTask> GetLoadTasks()
        {
            if (!_ingestContext.IngestParams.ScanBlobStore)
            {
                yield return new PipelineTask(
                    DynamicDagTaskNames.Load,
                    new LoadOptions(_ingestContext, LoadOverride.Automatic, null)
                );
                // Stops here so the Load flags are ignored when the blob store is not scanned.
                yield break;
            }
            
            if (_ingestContext.IngestParams.Load.HasFlag(RequestedLoad.File))
            {
                yield return new PipelineTask(
                    DynamicDagTaskNames.Load,
                    new LoadOptions(_ingestContext, LoadOverride.Rebuild, null)
                );
            }

            // If QueryDatasourceIds is null, ?.Count() is null and the comparison is false, so no
            // query load is added.
            if (_ingestContext.IngestParams.Load.HasFlag(RequestedLoad.Query) &&
                _ingestContext.IngestParams.QueryDatasourceIds?.Count() > 0)
            {
                yield return new PipelineTask(
                    DynamicDagTaskNames.LoadQuery,
                    new LoadOptions(
                        _ingestContext,
                        LoadOverride.Reload,
                        _ingestContext.IngestParams.QueryDatasourceIds)
                );
            }
        }
    }
}
