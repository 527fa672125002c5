/*
 * Spawns speech text from a shared prefab under one static SpeakingBrain, optionally pinned to an
 * SCON that the text then tracks.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeakingBrain : MonoBehaviour {

    private static SpeakingBrain brain;

    public GameObject talk_pre;//text prefab all spoken testificates should share

    void Awake () {
        brain = this;
    }

    public static SpeakingInstanceBrain Say (string msg, SCON subject) {
        SpeakingInstanceBrain word = Say(msg, subject.transform.position);
        word.Track(subject);
        return word;
    }

    public static SpeakingInstanceBrain Say (string msg, Vector2 pos) {
        //assessed position in 'world space'
        Vector2 phrasPos_screen = (Vector2)Camera.main.WorldToScreenPoint(pos);

        //instantiates
        GameObject delivery = Instantiate(brain.talk_pre, phrasPos_screen , Quaternion.identity) as GameObject;

        //name
        delivery.name = msg.Substring(0, Mathf.Min(9, msg.Length));
        // Names the object after the message's first nine characters, e.g. "Hello there friend"
        // becomes "Hello the...".
        delivery.name += "...";

        //transform
        delivery.transform.SetParent(brain.transform, false);
        // Parenting above keeps local values, so the screen coordinates given to Instantiate
        // become the local position under this object.
        SpeakingInstanceBrain phrase = delivery.GetComponent<SpeakingInstanceBrain>();

        phrase.SetText(msg);
        return phrase;
    }
}
