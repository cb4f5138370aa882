/*
 * Keeps snapshots of NPC state in memory, keyed by GameObject name, so a motor can later get its
 * state back. Register copies position, facing, schedule, behaviour, cycle index and the optional
 * conversation and bark set into a fresh NpcData, replacing any earlier entry.
 * GetNpcData(NpcMotor) writes a stored snapshot back onto a motor and does nothing when the name
 * is unknown.
 */
using System.Collections.Generic;
using Quarirex;
using UnityEngine;

public static class NpcRegistry
{
	public static void Register(NpcMotor motor)
	{
		NpcData npcData = new NpcData();
		npcData.name = motor.gameObject.name;
		npcData.position = motor.transform.position;
		npcData.forward = motor.transform.forward;
		npcData.schedule = motor.GetSchedule();
		npcData.behaviour = motor.Behaviour;
		npcData.CycleResponseIndex = motor.CycleResponseIndex;
		if (motor.GetComponent<CanSpeak>() != null)
		{
			npcData.conversation = motor.GetComponent<CanSpeak>().Conversation;
		}
		if (motor.GetComponent<CanBark>() != null)
		{
			npcData.barkSet = motor.GetComponent<CanBark>().BarkSetId;
		}
		// The key is the object's name, so NPCs that share a name overwrite one shared entry.
		if (NpcRegistry.Registry.ContainsKey(npcData.name))
		{
			NpcRegistry.Registry[npcData.name] = npcData;
			return;
		}
		NpcRegistry.Registry.Add(npcData.name, npcData);
	}

	private static NpcData GetNpcData(string name)
	{
		NpcData result;
		if (NpcRegistry.Registry.TryGetValue(name, out result))
		{
			return result;
		}
		return null;
	}

	public static void GetNpcData(NpcMotor motor)
	{
		NpcData npcData = NpcRegistry.GetNpcData(motor.gameObject.name);
		if (npcData == null)
		{
			return;
		}
		// The look target is one unit along the saved forward vector, which restores the facing.
		motor.TeleportNpc(npcData.position, npcData.position + npcData.forward, true);
		motor.Behaviour = npcData.behaviour;
		motor.SetSchedule(npcData.schedule);
		motor.CycleResponseIndex = npcData.CycleResponseIndex;
		// A motor that lacks CanSpeak or CanBark keeps its own values for them.
		if (motor.GetComponent<CanSpeak>() != null)
		{
			motor.GetComponent<CanSpeak>().Conversation = npcData.conversation;
		}
		if (motor.GetComponent<CanBark>() != null)
		{
			motor.GetComponent<CanBark>().BarkSetId = npcData.barkSet;
		}
	}

	public static Dictionary<string, NpcData> Registry = new Dictionary<string, NpcData>();
}
