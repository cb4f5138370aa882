/*
 * Asset-based schedule: a ScriptableObject list of Tasks where each Task stores its destination as
 * an id and looks it up in NpcDestination.Destinations on every read. GetCurrentTask assumes tasks
 * are in ascending time order, so OrderTasks has to run after edits or the time windows come out
 * wrong.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace EsScheduler2 {
    [CreateAssetMenu(fileName = "New Schedule", menuName = "", order = 1)]
    public class Schedule : ScriptableObject {
        public List<Task> tasks = new List<Task>();
        
        public Task GetFinalTask () {
			return tasks[tasks.Count - 1];
		}

        public void OrderTasks() {
            tasks = tasks.OrderBy(o => o.time).ToList();
        }

		public Task GetCurrentTask () {
            Task currentTask = null;
			// An empty list skips the loop and returns null, while GetFinalTask throws on it.
			if (tasks.Count == 1) {
				currentTask = tasks[0];
			} else {
				for (int i = 0; i < tasks.Count; i++) {
					if (i + 1 >= tasks.Count) {
						currentTask = tasks[i];
						break;
					}

					if (TimeCycler.DayTime >= tasks[i].time && TimeCycler.DayTime < tasks[i + 1].time) {
						currentTask = tasks[i];
						break;
					}
				}
			}

			return currentTask;
		}
	}

    [System.Serializable]
    public class Task {
        public float time;
        public string destinationId;
        /// <summary>
        /// Returns null for an empty id or an id not currently in the dictionary; NpcMotor treats
        /// that as a dormant task.
        /// </summary>
        public NpcDestination destination {
            get {
                if (string.IsNullOrEmpty(destinationId)) {
                    return null;
                } else if (!NpcDestination.Destinations.ContainsKey(destinationId)) {
                    return null;
                }
                return NpcDestination.Destinations[destinationId];
            }
        }
    }
}
