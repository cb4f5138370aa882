/*
 * Holds schedules in a list and in a name-keyed dictionary built in Awake, served through a static
 * instance that falls back to a scene search. Names must be unique: a duplicate throws when Awake
 * builds the dictionary or when AddSimpleSchedule adds one.
 */
using System.Collections.Generic;
using EsScheduler2;
using UnityEngine;
using UnityEngine.AI;

public class ScheduleManager2 : MonoBehaviour
{
    static ScheduleManager2 m_instance = null;

    public List<Schedule> Schedules = new List<Schedule>();

    Dictionary<string, Schedule> scheduleDict = new Dictionary<string, Schedule>();

    public static ScheduleManager2 instance
    {
        get
        {
            if (m_instance == null)
                m_instance = FindObjectOfType<ScheduleManager2>();
            return m_instance;
        }
    }

    void Awake()
    {
        m_instance = this;

        scheduleDict.Clear();
        foreach (var schedule in Schedules)
            scheduleDict.Add(schedule.name, schedule);
    }

    /// <summary>
    /// Null or empty names return null quietly, while unknown names log an error and return null.
    /// </summary>
    public static Schedule GetSchedule(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;

        Schedule s = null;
        if (instance.scheduleDict.TryGetValue(name, out s))
            return s;

        Debug.LogError("There is no schedule named " + name);
        return null;
    }

    /// <summary>
    /// The new schedule holds a single task pointing at the destination's game object name.
    /// </summary>
    public static void AddSimpleSchedule(string name, NpcDestination destination)
    {
        Schedule schedule = new Schedule();
        schedule.name = name;

        Task task = new Task();
        task.destinationId = destination.gameObject.name;
        schedule.tasks.Add(task);

        instance.Schedules.Add(schedule);
        instance.scheduleDict.Add(schedule.name, schedule);
    }

    public static void ImportSchedules()
    {
    }
}
