using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScheduleManager : MonoBehaviour {
    private static ScheduleManager instance;
    private static Dictionary<string, EsScheduler.Schedule> scheduleDict = new Dictionary<string, EsScheduler.Schedule>();

	public List<EsScheduler.Schedule> schedules = new List<EsScheduler.Schedule>();

    public string SearchString;
    private void Awake() {
        scheduleDict.Clear();
        instance = this;
    }

    public static EsScheduler.Schedule GetSchedule(string name) {
        if (string.IsNullOrEmpty(name)) {
            return null;
        }

        EsScheduler.Schedule schedule = null;
        // Uses the cache first. On a miss it rebuilds the cache from the inspector list and tries
        // again.
        if (scheduleDict.TryGetValue(name, out schedule)) {
            return schedule;
        } else {
            //whatever possible that the dict failed to initialize ahead of time, especially with unity 5's bad script exec order system.. so let's try to find this schedule if it didn't exist in the dict just yet, after updating
            scheduleDict = instance.schedules.ToDictionary(x => x.name, x => x);
            if (scheduleDict.TryGetValue(name, out schedule)) {
                return schedule;
            }

            Debug.LogError("There is no schedule named " + name);
            return null;
        }
    }

    public void OrderTasks () {
		foreach (EsScheduler.Schedule schedule in schedules) {
			schedule.tasks = schedule.tasks.OrderBy(o => o.time).ToList();
		}
	}

	public void AlphabetizeSchedules () {
		schedules = schedules.OrderBy(p => p.name).ToList();
	}

    public static void AddSimpleSchedule(string name, NpcDestination destination) {
        EsScheduler.Schedule newSchedule = new EsScheduler.Schedule();
        newSchedule.name = name;
        EsScheduler.Task task = new EsScheduler.Task();
        task.name = "simple task";
        task.destination = destination;
        newSchedule.tasks.Add(task);
        instance.schedules.Add(newSchedule);
        // Adding a name that is already present throws.
        scheduleDict.Add(newSchedule.name, newSchedule);
    }
}
