/*
 * Keeps an ordered queue of units waiting to dock and maps each unit to a waiting spot from the
 * que array. Units join with AddToQue; CanLeaveQueue tests whether a unit is at the head, and
 * StartDockEntry removes the head. RemoveFromQue drops a unit from any position while keeping the
 * order of the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReceiveOil : BaseAction 
{
	public bool tankerInEntry = false;
	public bool tankerInExit = false;
	public GameObject[] que;
	public GameObject[] entry;
	public GameObject[] exit;
	public Unit[] unitQue;
	private readonly Queue<Unit> queue = new Queue<Unit>();
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update() 
	{
		base.Update();
	}
	
	public override void Run()
	{
		Debug.Log("BaseActionTemplate.Run()");
	}

	public override bool CanRun()
	{		
		return true;
	}

	public void AddToQue(Unit u)
	{
		if (!queue.Contains(u))
		{
			queue.Enqueue(u);
		}
		else
		{
			Debug.LogWarning("Somethings wrong, we where added more than once to the queue. count:"+queue.Count);
		}
	}
	
	public void RemoveFromQue(Unit u)
	{
		List<Unit> rest = new List<Unit>(queue);
		rest.Remove(u);
		queue.Clear();
		rest.ForEach(queue.Enqueue);
	}
	
	public bool CanLeaveQueue(Unit u)
	{
		// Queue.Peek throws on an empty queue, so call this only while units are queued.
		return queue.Peek() == u;
	}
	
	public Vector3 GetQueueSpotFor(Unit u)
	{
		if (queue.Count == 1 && queue.Contains(u))
		{
			return que[0].transform.position;
		}
		// Spots follow queue order. For example, with four queued units and three spots, the
		// fourth unit breaks out of the loop and gets que[2], the last spot, as does any unit not
		// in the queue.
		int i = 0;
		foreach (Unit tempUnit in queue)
		{
			if (i >= que.Length)
			{
				break;
			}
			if (tempUnit == u)
			{
				return que[i].transform.position;
			}
			i++;
		}
		return que[que.Length-1].transform.position;
	}
	
	public void StartDockEntry()
	{
		tankerInEntry = true;
		queue.Dequeue();
	}
	
	public void TankerExit()
	{
		tankerInEntry = false;
	}
}
