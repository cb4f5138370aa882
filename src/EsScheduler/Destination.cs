/*
 * Serializable schedule data: a Schedule holds a list of timed Tasks, each pointing at an
 * NpcDestination, and picks the task whose time window contains TimeCycler.DayTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EsScheduler {
	[System.Serializable]
	public class Task {
		public bool foldout;
        public float time;
		public string name = "some task";
		public NpcDestination destination;
    }

	[System.Serializable]
	public class Schedule {
		public bool foldout;
		public string name = "Day Schedule";
		public List<Task> tasks = new List<Task>();

		public Task GetFinalTask () {
			return tasks[tasks.Count - 1];
        }

		public Task GetCurrentTask () {
			Task currentTask = null;
			if (tasks.Count == 1) {
				currentTask = tasks[0];
			} else {
				for (int i = 0; i < tasks.Count; i++) {
					if (i + 1 >= tasks.Count) {
						currentTask = tasks[i];
						break;
					}
					
					// Task i covers DayTime from its time up to the next task's time. With times 8
					// and 17 and DayTime 3, no window matches and the loop ends on the last task.
					if (TimeCycler.DayTime >= tasks [i].time && TimeCycler.DayTime < tasks [i + 1].time){
						currentTask = tasks [i];
						break;
					}
				}
			}

			return currentTask;
		}
	}
}//end namespace
