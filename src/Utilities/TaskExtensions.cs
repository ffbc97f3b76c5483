using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace MineTra.Utilities
{
    /// <summary>
    /// This class contains extension methods for tasks
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Turns the task into a task with a timeout
        /// </summary>
        /// <typeparam name="T">The return type assuming the task will return something</typeparam>
        /// <param name="task">The task</param>
        /// <param name="timeout">The timeout</param>
        /// <returns>Task</returns>
        public static async Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeout)
        {
            // Races the task against a delay. On timeout the original task keeps running and is
            // not cancelled.
            var result = await Task.WhenAny(task, Task.Delay(timeout));
            if (result == task)
            {
                // Awaiting the finished task passes on its result, or its exception.
                return await task;
            }

            throw new TimeoutException("Timed out while waiting for");
        }
    }
}
