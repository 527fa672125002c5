/*
 * Holds one CarryItem on a rack. While the item is not taken, Update pins it to backpackposTrans
 * every frame with zero velocity, no gravity and a slow sine sway. Once the item reports ONPLAYER,
 * the rack marks it picked and stops holding it. It holds it again only after the item comes back
 * within 0.25 units of the rack point. carrypos is refreshed at most every 0.1 seconds.
 */
using UnityEngine;

public class BackpackRack : MonoBehaviour {

    public Transform backpackposTrans;
    public CarryItem carriedItem;
    public bool noAnim;
    bool hasbackpack;
    bool backpackPicked;
    public bool rotate = true;
    SCON scon;
    float positionCheckTimer = -1f;
    Vector2 carrypos;

    /// <summary>
    /// True only while an item is assigned and still sitting on the rack.
    /// </summary>
    public bool HASITEM { get { return hasbackpack && !backpackPicked; } }
    public CarryItem ITEM { get { return carriedItem; } }

    public Vector2 CARRYPOS { get { return carrypos; } }

    void Start() {
        scon = GetComponentInChildren<SCON>();
        if (!noAnim) scon.AddAnimation("idle", 18, 6, true);
        scon.SetSpritePositions(new Vector2(0, 1), -1);
        SetCarriedItem(carriedItem);

        // A random negative starting phase gives each rack its own point in the sway cycle.
        sine = Random.Range(-1000f, -660f); }

    float sine;

    float wait;

    // Update is called once per frame
    void Update() {
        if (hasbackpack) {
            positionCheckTimer -= Time.deltaTime;
            if (positionCheckTimer < 0) {
                carrypos = GameControls.ClosestInsidePosition (backpackposTrans.position, 0.5f);
                positionCheckTimer = 0.1f; }

            if (carriedItem.ONPLAYER) backpackPicked = true;
            if (!backpackPicked) Keepbackpack();
            else TryGetbackpackBack(); }
        if (rotate) sine += Time.deltaTime; }

    void Keepbackpack() {
        carriedItem.physics.POSITION = backpackposTrans.position;
        carriedItem.physics.VELOCITY = Vector2.zero;
        // The sway stays within 0.25 of π/2, so roughly between 1.32 and 1.82.
        carriedItem.physics.rotation = Mathf.Sin (sine) * 0.25f + Mathf.PI*0.5f;
        carriedItem.onAltar = true;
        if (carriedItem.physics.BODY != null)
        carriedItem.physics.BODY.gravityScale = 0; }

    void TryGetbackpackBack() {
        if (carriedItem.ONPLAYER) { 
            return; };
        if (carriedItem == null) return;
        if ((backpackposTrans.position - carriedItem.transform.position).magnitude < 0.25f) {
            backpackPicked = false; } }

    /// <summary>
    /// Passing null empties the rack. Any item, new or the same, starts out held rather than
    /// picked.
    /// </summary>
    public void SetCarriedItem (CarryItem ci) {
        carriedItem = ci;
        if (ci != null) {
            hasbackpack = true; backpackPicked = false; }
        else {
            hasbackpack = false; backpackPicked = false; } }
}
