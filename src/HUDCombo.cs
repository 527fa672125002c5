/*
 * Creates five HUDStreakSkull objects with indices 0 to 4 on Start; from then on the skulls run on
 * their own and this component does nothing per frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class HUDCombo : MonoBehaviour {

	private List<HUDStreakSkull> skulls = new List<HUDStreakSkull>();

	private void Start () {
		SpawnSkulls(5);
	}
	
	private void Update () {

	}

	private void SpawnSkulls(int n) {
		for (int i=0;i<n;i++) {
			GameObject skullgo = new GameObject("streakskull");
			skulls.Add(skullgo.AddComponent<HUDStreakSkull>());
			skulls.Last().SetIndex(i);
		}
	}
}
