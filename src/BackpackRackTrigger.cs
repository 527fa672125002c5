using UnityEngine;

public class BackPackRackTrigger : MonoBehaviour {

    CircleCollider2D circ;

    void Start() {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Debug only: logs while an object named exactly "player" stays inside the trigger.
    /// </summary>
    private void OnTriggerStay2D(Collider2D c) {
        if (c.gameObject.name == "player") {
            print("in trigger"); } }
}
