/*
 * Spawns pooled sprite particles from anywhere through static Spawn calls backed by one scene
 * instance. Awake builds the pool across several frames and starts a 0.5 second window in which
 * every spawn returns null; NoSpawnDelay ends that window. The Spawn overloads funnel into the
 * colour-based one. It takes a free DPrtclsObjct from GetPooled, applies shared defaults, then
 * sets animation, velocity, colour, scale, sorting, weight and lifetime by Type. With debugging
 * on, Update tracks a smoothed frame time and the number of live particles, and OnGUI draws both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DPrtcls : MonoBehaviour {

    public enum Type {
        blood, bigblood, sweat, flare, 

        smallexplosion, bigexplosion, 
        directedexplosion, surfaceexplosion,

        muzzleflare, robotsmoke,
        musicnote,

        skullspark, spark, twirl,
        sparkle, magicswirl,
        deathskull, robotskull,
        blobsweat,
        blobjump, blobexplosion,
        barrelsmoke,
        godboxbubble,
        ankhused, glyphskull,
        exclamationPoint,
        straightsweat,
        backgroundblood
    }

    /// <summary>
    /// Set in Awake. Every static Spawn and NoSpawnDelay reads it, so they need an instance that
    /// has already woken.
    /// </summary>
    static DPrtcls inst;
    public GameObject particlePrefab;
    public int poolSize;
    public bool debugging;

    DPrtclsObjct[] p;


    /// <summary>
    /// Startup delay in seconds; Spawn returns null while it is positive. Awake sets it to 0.5,
    /// Update counts it down, and NoSpawnDelay sets it to -1 so spawning is allowed at once.
    /// </summary>
    float totalTime;
    bool alwaysSpawn;

    public static void NoSpawnDelay() {
        inst.totalTime = -1f;
        inst.alwaysSpawn = true; }

    private void Awake() {
        inst = this;
        // The coroutine runs synchronously up to its first yield, so when Awake returns the array
        // exists and holds one particle.
        StartCoroutine(CreatePoolCO());
        totalTime = 0.5f; }
    
    private void Update() {

        if(totalTime > 0) {
            totalTime -= Time.deltaTime;
        }

        if (debugging) { 
            // Exponential smoothing moves the estimate 10% toward the latest frame time each
            // frame. For example, 0.016 toward 0.033 gives 0.0177.
            deltatime += (Time.deltaTime - deltatime) * 0.1f;

            animating = 0;
            for (int i = 0; i < poolSize; i++) {
                if (p[i].ALIVE) animating++; } } }


    float deltatime;
    int animating;
    private void OnGUI() {
        if (debugging) { 
            Rect r = new Rect(10, 10, 500, 30);
            float fps = 1.0f / deltatime;
            GUI.Label(r, "fps: " + fps);
            r.y += 30;
            GUI.Label(r, "particles animating: " + animating + " / " + poolSize);
            r.y += 30; } }
    

    /// <summary>
    /// Builds the pool over several frames. It yields whenever i is a multiple of 10, so the first
    /// frame creates 1 object and each later frame creates 10. A poolSize of 25 finishes on the
    /// fourth frame. Each particle is parented under this object.
    /// </summary>
    IEnumerator CreatePoolCO() {
        int n = poolSize;
        p = new DPrtclsObjct[n];
        for (int i = 0; i < n; i++) {
            GameObject g = Instantiate(particlePrefab, Vector2.zero, Quaternion.identity) as GameObject;
            g.transform.SetParent(transform);
            p[i] = g.GetComponent<DPrtclsObjct>();
            if (i % 10 == 0) yield return null; } }






    int lastIndex;
    /// <summary>
    /// Checks every slot once, starting from an offset of lastIndex and wrapping with modulo. Slots
    /// that CreatePoolCO has not filled yet are skipped. The first particle that is not alive is
    /// activated at pos and returned; if all are alive, it logs and returns null.
    /// </summary>
    DPrtclsObjct GetPooled(Vector2 pos) {
        for (int i = 0; i < poolSize; i++) { 
            int n = (i + lastIndex) % poolSize;
            if (p[n] != null && !p[n].ALIVE) {
                lastIndex = i;
                p[n].Activate(pos);
                return p[n]; } }
        print("no more pooled particles");
        return null; }

    /// <summary>
    /// Percent roll: integer Random.Range excludes its upper bound and yields 0 to 99, so Like(50)
    /// is true for 50 of the 100 values.
    /// </summary>
    bool Like(int chance) { return Random.Range(0, 100) < chance; }




    /// <summary>
    /// Spawns amount particles one by one and discards the results. Any of them may come back null
    /// when the pool is exhausted or the startup delay is active.
    /// </summary>
    public static void Spawn (int amount, Type t, Vector2 pos, SCON scon) {
        Spawn(amount, t, pos, scon, Vector2.zero);}
    public static void Spawn(int amount, Type t, Vector2 pos, SCON scon, Vector2 dir) {
        for (int i = 0; i < amount; i++) {
            Spawn(t, pos, scon, dir); } }





    public static DPrtclsObjct Spawn(Type t, Vector2 pos, SCON scon) {
        return Spawn(t, pos, scon, Vector2.zero); }
    /// <summary>
    /// Spawns a particle of desired type and returns it
    /// </summary>
    public static DPrtclsObjct Spawn(Type t, Vector2 pos, SCON scon, Vector2 dir) {
        // Uses the SCON's FLICKER colour when it has one, otherwise GetColor(0).
        Color color = scon.FLICKER != null ? scon.FLICKER.GenColor(0) : scon.GetColor(0);
        return Spawn(t, pos, color, dir); }
    /// <summary>
    /// Returns null when the pool is full or during the startup delay.
    /// </summary>
    public static DPrtclsObjct Spawn(Type t, Vector2 pos, Color color, Vector2 dir) {

        if (inst.totalTime > 0) return null;
        DPrtclsObjct part = inst.GetPooled(pos);
        if (part == null) return null;

        // Alpha is forced to 1 whatever the source colour.
        color.a = 1f;
        part.SetColor(color);
        // Shared defaults come before the switch: velocity from dir, no shake, weight, weight
        // decay or velocity-following rotation. Activate has already set scale to 1, looping on
        // and sorting to -200, so each case only overrides what differs.
        part.SetVel(dir);

        part.SetShaking(0f, 0f);
        part.SetWeight(0f);
        part.RotateWithVel(false);

        part.SetWeightDecay(0f);

        // Cases that never call DieOnLastFrame keep looping on from Activate. Those particles end
        // when their SetTime lifetime runs out rather than on the last animation frame.
        switch (t) {

            case Type.blood:
                part.LoadAnimation("blood", 15, 10, false);
                // Normalized dir plus a random offset of up to 0.4, scaled by 6 to 14. With a zero
                // dir the normalized part is zero, so blood flies in a random direction at no more
                // than 0.4 * 14 = 5.6.
                part.SetVel((dir.normalized + Random.insideUnitCircle * 0.4f) 
                * Random.Range(6f, 14f));
                part.SetColor(color, 0.5f);
                part.DieOnLastFrame();
                part.SetSorting(-1000);
                part.VaryScale(0.2f);
                break;

            case Type.backgroundblood:
                // Same as blood, except sorting is -3000 instead of -1000.
                part.LoadAnimation("blood", 15, 10, false);
                part.SetVel((dir.normalized + Random.insideUnitCircle * 0.4f)
                * Random.Range(6f, 14f));
                part.SetColor(color, 0.5f);
                part.DieOnLastFrame();
                part.SetSorting(-3000);
                part.VaryScale(0.2f);
                break;

            case Type.bigblood:
                part.LoadAnimation("bigblood", 0, 15, false);
                // Ignores dir: random direction, with speed up to 20 times the random unit-circle
                // length.
                part.SetVel(Random.insideUnitCircle * (Random.Range(6f, 20f)));
                part.SetColor(color, 0.4f);
                part.DieOnLastFrame();
                part.VaryScale(0.2f);
                break;

            case Type.sweat:
                part.LoadAnimation("sweat", 57, 10, false);
                part.SetVel(dir * 7f + Random.insideUnitCircle * 4f);
                part.SetColor(color, 0.3f);
                part.SetTime(Random.Range(1f, 1.5f));
                part.DieOnLastFrame();
                part.SetScale(.5f, .5f);
                part.VaryScale(0.3f);
                // Negative weight adds downward velocity every frame in DPrtclsObjct.Update.
                part.SetWeight(Random.Range(-2f, 0f));
                break;

            case Type.straightsweat:
                part.LoadAnimation("sweat", 57, 10, false);
                // Unlike sweat, it uses dir as given with no random spread, and it turns to face
                // its velocity as its fall speeds up.
                part.SetVel(dir);
                part.SetColor(color, 0.3f);
                part.SetTime(Random.Range(1f, 1.5f));
                part.DieOnLastFrame();
                part.SetScale(.5f, .5f);
                part.VaryScale(0.3f);
                part.RotateWithVel(true);
                part.SetWeight(Random.Range(-10f, -8f));
                break;

            case Type.flare:
                // Jitters the spawn point by up to 0.42 and moves the already activated particle
                // there.
                pos += Random.insideUnitCircle * 0.42f;
                part.transform.position = pos;
                part.LoadAnimation("flare", 67, 6, false);
                part.SetVel(Vector2.down * Random.Range(0.25f, 2.5f));
                part.SetColor(color, 0.3f);
                part.SetTime(Random.Range(1f, 2.5f));
                part.ScaleWithLife();
                part.SetScale(0.3f, 1f);
                part.SetScale(0.3f, 1f);
                part.VaryScale(0.3f);
                part.SetWeight(Random.Range(-2f, -.5f));
                // Clamping a roll from -4 to 12 gives a decay of 0 for a quarter of rolls and 1
                // for eleven sixteenths. Only the remaining sixteenth lands in between.
                part.SetWeightDecay(Mathf.Clamp01(Random.Range(-4f, 12f)));
                break;
           

            case Type.smallexplosion:
                part.LoadAnimation("explosion", 41, 8, false);
                part.DieOnLastFrame();
                // A near-zero velocity barely moves the particle, but SetVel also turns it toward
                // that vector, giving a random orientation.
                part.SetVel(Random.insideUnitCircle * 0.001f);
                break;

            case Type.bigexplosion:
                part.LoadAnimation("bigexplosion", 133, 7, false);
                part.DieOnLastFrame();
                part.SetVel(Random.insideUnitCircle * 0.001f);
                break;

            case Type.directedexplosion:
                part.LoadAnimation("directedexplosion", 49, 8, false);
                part.VaryScale(0.2f);
                part.SetColor(color, 0.4f);
                part.DieOnLastFrame();
                break;

            case Type.surfaceexplosion:
                // Even chance of either surface explosion animation.
                if (inst.Like(50)){
                    part.LoadAnimation("surfaceexplosion1", 26, 8, false);
                }
                else {
                    part.LoadAnimation("surfaceexplosion2", 34, 7, false);
                }
                // Pushed 0.5 along dir from the spawn point. The tiny velocity turns it along dir
                // without visible motion.
                Vector2 nuPos = part.transform.position;
                nuPos += dir.normalized * .5f;
                part.transform.position = nuPos;
                part.SetVel(dir* 0.01f);
                part.VaryScale(0.5f);
                part.DieOnLastFrame();
                
                break;
            case Type.skullspark:
                part.LoadAnimation("skullspark", 142, 11, false);
                part.SetVel((dir.normalized + Random.insideUnitCircle * 0.4f) 
                * Random.Range(6f, 14f));
                part.SetColor(color, 0.5f);
                part.DieOnLastFrame();
                part.SetSorting(-1000);
                part.VaryScale(0.2f);
                break;

            case Type.spark:
                part.LoadAnimation("spark", 152, 8, false);
                part.SetColor(color, 0.3f);
                part.DieOnLastFrame();
                part.SetSorting(-1100);
                part.SetScale(0.5f, 0.5f);
                part.VaryScale(0.3f);
                part.SetVel(dir * 7f + Random.insideUnitCircle * 4f);
                break;


            case Type.robotsmoke:
                part.LoadAnimation("robotsmoke", 117, 15, false);
                // Ignores the passed colour and uses white blended toward the camera background. A
                // blend of 0 skips SetColor's own background blend.
                part.SetColor(COLBOT.BlendColors(Color.white, Camera.main.backgroundColor, 0.75f, 1f), 0);
                part.SetScale(0.9f, 0.9f);
                part.VaryScale(0.1f);
                part.SetVel(Vector2.up * 1f + Random.insideUnitCircle * 1f);
                part.SetSorting(-1000);
                part.transform.position = pos + Random.insideUnitCircle * 0.1f;
                // Positive weight makes the smoke speed up as it rises.
                part.SetWeight(Random.Range(2.5f, 5f));
                part.DieOnLastFrame();
                break;

            case Type.muzzleflare:
                // Adds nothing beyond the shared defaults.
                break;

            case Type.musicnote:
                // Starts on a random frame and lives for its SetTime. It shrinks near the end
                // because of ScaleWithLife.
                part.LoadAnimation("musicnote", 236, 6, true);
                part.SetVel(dir.normalized * 4f + Random.insideUnitCircle * 2f);
                part.SetColor(color, 0.3f); 
                part.SetTime(Random.Range(0.75f, 1.25f));
                part.SetScale(0.75f, 0.75f);
                part.VaryScale(0.3f);
                part.SetWeight(Random.Range(-15f, 0f));
                part.ScaleWithLife();
                break;

            case Type.exclamationPoint:
                part.LoadAnimation("exclamation", 242, 6, true);
                part.SetVel(dir.normalized * 8f + Random.insideUnitCircle * 2f);
                part.SetColor(color, 0.1f); 
                part.SetTime(Random.Range(0.75f, 1.5f));
                part.SetScale(0.75f, 0.75f);
                part.VaryScale(0.3f);
                part.SetWeight(Random.Range(-15f, 0f));
                part.ScaleWithLife();
                break;

            case Type.twirl:
                part.LoadAnimation("twirl", 160, 11, false);
                part.SetColor(color, 0.5f);
                part.DieOnLastFrame();
                part.SetSorting(-1100);
                // Half of all twirls are mirrored by a negative x scale.
                if (Random.Range(0, 100) < 50) part.SetScale(1f, 1f);
                else part.SetScale(-1f, 1f);
                part.VaryScale(0.3f);
                part.SetVel(dir.normalized * 2f + Random.insideUnitCircle * 1.5f);
                break;

            case Type.sparkle:
                // Integer Random.Range gives 2, 3 or 4. The start moves later by that amount and
                // the frame count drops by the same amount, so start plus frames stays 186.
                int offset = Random.Range(2, 5);
                part.LoadAnimation("sparkle", 172 + offset, 14 - offset, false);
                part.SetColor(color, 0.2f);
                part.DieOnLastFrame();
                part.SetSorting(-100);
                part.VaryScale(0.2f);
                // Jitters dir by up to 0.2 and normalizes it. The sparkle is then placed 0.5 to
                // 1.5 units out along that direction and drifts slowly the same way.
                dir = (dir + Random.insideUnitCircle*0.2f).normalized;
                part.transform.position += new Vector3(dir.x, dir.y, 0) * Random.Range(0.5f, 1.5f);
                part.SetVel(dir * 0.1f);
                break;
            
            case Type.magicswirl:
                part.LoadAnimation("magicswirl", 186, 13, false);
                part.SetColor(color, 0.2f);
                part.DieOnLastFrame();
                part.SetSorting(-100);
                part.VaryScale(0.2f);
                // Same placement as sparkle, with half the jitter.
                dir = (dir + Random.insideUnitCircle*0.1f).normalized;
                part.transform.position += new Vector3(dir.x, dir.y, 0) * Random.Range(0.5f, 1.5f);
                part.SetVel(dir * 0.1f);
                break;

            case Type.deathskull:
                part.LoadAnimation("deathskull", 85, 16, false);
                // Skull applies a background-blended colour. The SetColor call after it runs last
                // and applies the unblended colour.
                Skull (part, color);
                part.SetColor(color);
                break;
            case Type.glyphskull:
                part.LoadAnimation("glyphskull", 85, 16, false);
                Skull (part, color);
                part.SetColor(color);
                break;
            case Type.robotskull:
                part.LoadAnimation("robotskull", 101, 16, false);
                Skull (part, color);
                part.SetColor(color);
                break;

            case Type.blobsweat:
                part.LoadAnimation("blobsweat", 200, 13, false);
                part.SetColor(color, 0.2f);
                part.DieOnLastFrame();
                part.SetSorting(-100);
                part.VaryScale(0.2f);
                dir = (dir + Random.insideUnitCircle*0.1f).normalized;
                part.transform.position += new Vector3(dir.x, dir.y, 0) * Random.Range(0.5f, 1.5f);
                part.SetVel(dir * 0.1f);
                break;

            case Type.blobjump:
                part.LoadAnimation("blobjump", 67, 6, false);
                part.SetColor(color);
                part.SetSorting(-1000);
                part.SetScale(Vector2.one * 0.5f);
                part.VaryScale(0.5f);
                // Only the direction of dir is kept, so the starting speed is 1.
                dir = (dir + Random.insideUnitCircle * 0.1f).normalized;
                part.SetVel(dir);
                part.SetTime(Random.Range(0.5f, 1.5f));
                part.ScaleWithLife();
                // Positive weight bends the path upward while the particle rotates to follow its
                // velocity.
                part.SetWeight(Random.Range(0.5f, 3f));
                part.RotateWithVel(true);
                break;

            case Type.blobexplosion:
                part.LoadAnimation("blobexplosion", 67, 6, false);
                part.SetColor(color, 0.2f);
                part.SetSorting(-100);
                part.SetScale(Vector2.one * 0.5f);
                part.VaryScale(0.5f);
                dir = (dir + Random.insideUnitCircle * 0.1f).normalized;
                part.SetVel(dir * 0.1f);
                part.SetTime(Random.Range(0.5f, 1.5f));
                part.ScaleWithLife();
                break;

            case Type.barrelsmoke:
                part.LoadAnimation("barrelsmoke", 67, 6, false);
                part.SetColor(color, 0.2f);
                part.SetSorting(-1000);
                part.SetScale(Vector2.one * 0.3f);
                part.VaryScale(0.25f);
                part.SetVel(dir);
                part.SetTime(Random.Range(1f, 2.5f));
                part.ScaleWithLife();
                break;


            case Type.godboxbubble:
                part.LoadAnimation("godboxbubble", 213, 6, true);
                part.SetColor(color, 0.2f);
                part.SetSorting(-10);
                part.SetScale(Vector2.one);
                // A looping bubble with a fixed 10 second lifetime.
                part.SetTime(10f);
                break;

            case Type.ankhused:
                part.LoadAnimation("ankhused", 219, 17, false);
                part.SetColor(color, 0.2f);
                part.SetSorting(100);
                part.SetScale(Vector2.one);
                part.VaryScale(0.1f);
                // Ignores dir and drifts upward with a slight random tilt.
                dir = (Vector2.up + Random.insideUnitCircle * 0.1f).normalized;
                part.SetVel(dir * 0.1f);
                part.DieOnLastFrame();
                break;
        }

        part.ANIM.BRAIN.UpdateEverything();
        return part; }


    /// <summary>
    /// Shared skull setup. Size grows with StateSaver.RUNECOUNT at 0.8 plus 0.06 per rune, so 5
    /// gives 1.1, before a ±10% variation. Weight 4 lifts the skull upward while it shakes with
    /// amount 0.3.
    /// </summary>
    static void Skull(DPrtclsObjct part, Color color) {
        part.SetColor(color, 0.2f);
        part.DieOnLastFrame();
        part.SetSorting(-100);
        part.SetScale(Vector2.one * 0.8f + Vector2.one * StateSaver.RUNECOUNT * 0.06f);
        part.VaryScale(0.1f);
        part.transform.position += Vector3.zero;
        part.SetVel(Vector2.up * 0.1f);
        part.SetWeight(4f);
        part.SetShaking(0.3f, 0.05f); }


}
