/*
 * On start, hooks OnDeath to the LifeShit component's OnDeath event.
 */
using UnityEngine;

public class BossBase : MonoBehaviour
{
	LifeShit life;

	void Start ()
	{
		life = GetComponent<LifeShit> ();
		life.OnDeath += OnDeath;
	}

	void Update ()
	{
	}

	void OnDeath ()
	{
		
	}
}
