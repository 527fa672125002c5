/*
 * Tracks which LineLight instances are currently present by instance ID, copying the set's size
 * into idCount after every Enter or Leave.
 */
using UnityEngine;
using System.Collections.Generic;
public class LightReceiver : MonoBehaviour
{
	public int idCount;
	List<int> ids = new List<int>();
	void Start ()
	{
	}
	void Update ()
	{
	}
	public void Enter(LineLight light)
	{
		int index = light.GetInstanceID();
		if(!ids.Contains(index))
		{
			ids.Add(index);
		}
		else print ("dupe yo!");
		idCount = ids.Count;
	}
	public void Leave(LineLight light)
	{
		int index = light.GetInstanceID();
		if(!ids.Remove(index))
		{
			print ("found nothing to remove!");
		}
		idCount = ids.Count;
	}
}
