/*
 * Declares a name-keyed concurrent dictionary of DateTime values, and BeginTask and EndTask
 * methods that each take a task name.
 */
using System;
using System.Collections.Concurrent;

namespace MineTra.Utilities
{
    public class TaskTimer
    {
        /// <summary>
        /// Default Constructor
        /// </summary>

        public TaskTimer()
        {
        }

        private ConcurrentDictionary<string, DateTime> m_Tasks;

        public void BeginTask(string name)
        {
        }

        public void EndTask(string name)
        {
            
        }
    }
}
