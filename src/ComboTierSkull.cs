/*
 * Setup stores an enemy's position, its color and the combo tier minus one. After a half-second
 * wait, Update fires three small explosions and a sound every quarter second, counting down. It
 * destroys itself when the count reaches zero.
 */
using UnityEngine;

public class ComboTierSkull : MonoBehaviour
{
	const float delay = 0.5f;
	float delaytimer;
	int value;
	Vector2 pos;
	Color color;

	SoundEffectsBank sfx;

	void Start()
	{
		sfx = gameObject.AddComponent<SoundEffectsBank>();
	}

	void Update()
	{
		delaytimer -= Time.deltaTime;
		if (delaytimer < 0)
		{
			for (int i = 0; i < 3; ++i)
			{
				DPrtcls.Spawn(DPrtcls.Type.smallexplosion, pos, color, Vector2.zero);
			}
			sfx.ComboPoints();

			delaytimer = delay / 2;
			--value;
			if (value <= 0)
				Destroy(gameObject);
		}
	}

	public void Setup(EnemyBrain e)
	{
		pos = e.POSITION;
		color = e.scon.GetColor(0);
		value = StateSaver.COMBO.TIER - 1;
		delaytimer = delay;
	}

}
