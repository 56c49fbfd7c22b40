/*
 * Task runner contract with an ExecuteID; it loads TaskInfo items for an Env and runs one TaskInfo
 * per Execute call.
 */
namespace Push.Core
{
    public interface ITaskExecute
    {
        string ExecuteID { get; }

        TaskInfo[] LoadTasks(Env env);

        void Execute(TaskInfo task);
    }
}
