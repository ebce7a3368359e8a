/*
 * Models a pipeline DAG as a tree of flows that flatten into task configs with dependency lists
 * and into a params map keyed by task name. A linear flow chains its children so that each waits
 * on the previous child's tail tasks. A parallel flow runs its children side by side and exposes
 * all their tails as its own.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline.DynamicDags;

public abstract class Flow
{
    public abstract IEnumerable<TaskConfig> AsTaskConfigs();

    public abstract IDictionary<string, IPipelineTaskParams> AsTaskParams();

    public abstract string[] AsDependentTasks();

    public static implicit operator Flow(PipelineTask task) => new SingleTaskFlow(task);
}

public class SingleTaskFlow : Flow
{
    private readonly PipelineTask _task;

    public SingleTaskFlow(PipelineTask task)
    {
        _task = task;
    }

    public override IEnumerable<TaskConfig> AsTaskConfigs()
    {
        // A leaf has no dependencies of its own; an enclosing linear flow fills them in.
        yield return new TaskConfig(_task.TaskName, _task.Params.Type, Array.Empty<string>());
    }

    public override IDictionary<string, IPipelineTaskParams> AsTaskParams() => new SortedDictionary<string, IPipelineTaskParams>
    {
        { _task.TaskName, _task.Params },
    };

    public override string[] AsDependentTasks() => [_task.TaskName];
}
public abstract class CompositeFlow : Flow
{
    private readonly IEnumerable<Flow> _tasks;

    protected CompositeFlow(IEnumerable<Flow> tasks)
    {
        _tasks = tasks;
    }

    public override IDictionary<string, IPipelineTaskParams> AsTaskParams()
    {
        // A later child overwrites an earlier one with the same task name, and keys come out
        // sorted.
        var result = new SortedDictionary<string, IPipelineTaskParams>();
        foreach (var task in _tasks)
        {
            foreach (var (k, v) in task.AsTaskParams())
            {
                result[k] = v;
            }
        }
        return result;
    }
}

public class LinearFlow : CompositeFlow
{
    private readonly IEnumerable<Flow> _tasks;

    public LinearFlow(IEnumerable<Flow> tasks) : base(tasks)
    {
        _tasks = tasks;
    }

    public override IEnumerable<TaskConfig> AsTaskConfigs()
    {
        // With single tasks A, B and C, A gets no dependencies, B gets [A] and C gets [B].
        var dependencies = Array.Empty<string>();

        foreach (var task in _tasks)
        {
            var subTasks = task.AsTaskConfigs().ToArray();

            if (subTasks.Length == 0)
            {
                continue;
            }

            foreach (var subTask in subTasks)
            {
                // Only the child's entry configs, those with no dependencies, are linked to the
                // previous tail; a nested flow's internal links stay as they are.
                if (subTask.DependentTasks.Length == 0)
                {
                    yield return subTask with { DependentTasks = dependencies };
                }
                else
                {
                    yield return subTask;
                }
            }

            dependencies = task.AsDependentTasks();
        }
    }

    /// <summary>
    /// Last throws on an empty list, so a linear flow needs at least one child.
    /// </summary>
    public override string[] AsDependentTasks() => _tasks.Last().AsDependentTasks();
}

public class ParallelFlow : CompositeFlow
{
    private readonly IEnumerable<Flow> _tasks;

    public ParallelFlow(IEnumerable<Flow> tasks) : base(tasks)
    {
        _tasks = tasks;
    }

    public override IEnumerable<TaskConfig> AsTaskConfigs() => _tasks.SelectMany(task => task.AsTaskConfigs());

    /// <summary>
    /// After a parallel group of X and Y, the next linear step waits on [X, Y].
    /// </summary>
    public override string[] AsDependentTasks() => _tasks.SelectMany(task => task.AsDependentTasks()).ToArray();

}
