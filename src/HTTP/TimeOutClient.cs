using System;
using System.Threading.Tasks;

namespace Dravelor.HTTP
{
    /// <summary>
    /// https://stackoverflow.com/questions/29157369/how-to-cancel-a-synchronous-task-without-blocking-thread
    /// </summary>
    public static class TimeOutClient
    {
        /// <summary>
        /// Runs the task with a timeout.
        /// </summary>
        /// <param name="task">The task to execute.</param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static async Task<TResult> WithTimeout<TResult>(
            this Task<TResult> task,
            TimeSpan timeout)
        {
            // The delay is not cancelled, so it keeps running until the timeout even when the task
            // finishes first.
            Task delayTask = Task.Delay(timeout);
            Task firstTask = await Task.WhenAny(task, delayTask);

            // Awaiting a task that has completed passes on its own exception or result without
            // wrapping it.
            if (task == firstTask)
                return await task;
            else
                throw new TimeoutException();

        }
    }
}
