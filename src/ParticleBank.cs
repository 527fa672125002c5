/*
 * Spawns short-lived visual effects (smoke, skulls, sparks, muzzle flashes, symbols, speech and
 * thought bubbles, dust and flares) as Particle objects parented under one shared container. Each
 * public method builds a particle through CreateBase, either at a SCON's position or at a given
 * point. It then chains Particle setters to choose color, size, velocity and how the particle
 * ends. Effects made of several particles spread them across frames with coroutines, and a few
 * effects attach extra components. Callers reach the bank through the static SPAWN, which holds
 * the most recently woken instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class ParticleBank : MonoBehaviour
{
    public static ParticleBank SPAWN;
    static GameObject container;
    void Awake()
    {
        SPAWN = this;
        // The container is static and is checked with Unity's overloaded null test, so it is
        // recreated if it has been destroyed. It is created at the origin and never moved here, so
        // a particle's local position equals its world position.
        if (container == null)
        {
            container = new GameObject("ParticleContainer");
        }
    }
    Particle CreateBase(string spritesheet, SCON scon, int startframe, int frames, int layer, bool randomstart = false)
    {
        if (scon == null)
        {
            return null;
        }
        GameObject g = new GameObject("particle");
        Particle p = g.AddComponent<Particle>();
        g.transform.SetParent(container.transform);
        p.scon.SetupScon(spritesheet, layer, 1, 16, 1, 1);
        p.scon.AddAnimation("idle", startframe, frames, randomstart);
        // ONLY IN THIS SPECIAL CASE
        p.owner = scon;
        p.transform.localPosition = scon.transform.position;
        return p;
    }
    Particle CreateBase(string spritesheet, Vector2 pos, int startframe, int frames, int layer, bool randomstart = false)
    {
        GameObject g = new GameObject("particle");
        Particle p = g.AddComponent<Particle>();
        g.transform.SetParent(container.transform);
        p.scon.SetupScon(spritesheet, layer, 1, 16, 1, 1);
        p.scon.AddAnimation("idle", startframe, frames, randomstart);
        p.transform.localPosition = pos;
        return p;
    }
    public void Smoke(SCON scon, Vector2 dir)
    {
        Smoke(scon, dir, Vector2.zero);
    }
    public void Smoke(SCON scon, Vector2 dir, Vector2 offset)
    {
        GameObject g = new GameObject("Smoke");
        SmokePuff s = g.AddComponent<SmokePuff>();
        s.Setup(scon, dir, offset);
    }
    public void RobotSmoke(Vector2 pos)
    {
        Particle p = CreateBase("bigsprites5", pos, 0, 16, -110, false);
        p.SetColor(COLBOT.BlendColors(Color.white, Camera.main.backgroundColor, 0.75f, 1));
        p.ScatterPosition(0.1f);
        int m = 1;
        // The sprite is mirrored when it spawns left of the player's body. For example, a particle
        // at x 2 with the player at x 5 gives m -1.
        if (p.transform.position.x < GameControls.player.plat.body.position.x)
        {
            m = -1;
        }
        p.SetScale(m, 1, 0.1f);
        p.SetVelocity(new Vector2(0, 2) + UnityEngine.Random.insideUnitCircle);
        p.RandomizeRotation();
        // This replaces the random sort order set in Particle.Awake.
        p.SetSortingOrder(-1000);
        p.DieOnLastFrame();
    }
    public void Skull(SCON scon)
    {
        Skull(scon, Vector2.zero);
    }
    public void Skull(SCON scon, Vector2 offset, int layer = -100)
    {
        Particle p = CreateBase("bigsprites", scon, 0, 16, layer, false);
        // Uses the SCON's flicker color when it has one, and otherwise its first color.
        p.SetColor(scon.FLICKER != null ? scon.FLICKER.GenColor(0) : scon.GetColor(0));

        p.ScatterPosition(0.1f);
        p.MovePosition(offset);
        int m = 1;
        if (p.transform.position.x < GameControls.player.plat.body.position.x)
        {
            m = -1;
        }
        p.SetScale(m, 1, 0.1f);
        p.SetVelocity(new Vector2(0, 2));
        p.DieOnLastFrame();
        p.Shake();
    }
    public void RobotSkull(SCON scon)
    {
        RobotSkull(scon, Vector2.zero);
    }
    public void RobotSkull(SCON scon, Vector2 offset)
    {
        Vector2 pos = scon.gameObject.transform.position;
        RobotSkull(pos + offset, scon.GetColor(0));
    }
    public void RobotSkull(Vector2 pos, Color color)
    {
        Particle p = CreateBase("bigsprites4", pos, 48, 16, -110, false);
        p.SetColor(color);
        p.ScatterPosition(0.1f);
        int m = 1;
        if (p.transform.position.x < GameControls.player.plat.body.position.x)
        {
            m = -1;
        }
        p.SetScale(m, 1, 0.1f);
        p.SetVelocity(new Vector2(0, 2));
        p.DieOnLastFrame();
        p.Shake();
    }
    public void BigSkull(SCON scon, float scale = 0.75f)
    {
        BigSkull(scon.transform.position, scon.GetColor(0), Vector2.zero, scale);
    }
    public void BigSkull(Vector2 pos, Color color, Vector2 offset, float scale = 0.75f)
    {
        Particle p = CreateBase("xlsprites", pos, 0, 5, -110, false);
        p.SetColor(color);
        p.ScatterPosition(0.1f);
        p.MovePosition(offset);
        int m = 1;
        if (p.transform.position.x < GameControls.player.plat.body.position.x)
        {
            m = -1;
        }
        p.SetScale(m * scale, 1 * scale, 0.1f);
        p.SetVelocity(new Vector2(0, 2));

        p.Shake();
        p.gameObject.AddComponent<BigSkullSplosion>();
    }
    public void Spirit(SCON scon)
    {
        Particle p = CreateBase("bigsprites", scon, 30, 13, -110, false);
        p.SetColor(scon.FLICKER.GenColor(0));
        // Copies the source's scale exactly, with zero variation.
        p.SetScale(scon.Scale.x, scon.Scale.y, 0);
        p.SetVelocity(new Vector2(0, 2));
        p.DieOnLastFrame();
    }
    public void Spark(SCON scon, Vector2 dir, int amount = 3)
    {
        Spark(scon.transform.position, scon.GetColor(0), dir, amount);
    }
    public void Spark(Vector2 pos, Color c, Vector2 dir, int amount = 3)
    {

        // Each spark runs in its own coroutine and waits as many frame ends as its index. With
        // amount 3, one spark appears at once, one after one frame end and one after two.
        for (int i = 0; i < amount; i++)
        {
            StartCoroutine(sparkCO(pos, c, dir, i));
        }
    }
    IEnumerator sparkCO(Vector2 pos, Color c, Vector2 dir, int r)
    {
        int i = 0;
        while (i < r)
        {
            yield return new WaitForEndOfFrame();
            i++;
        }
        Particle p = CreateBase("sprites", pos, 162, 8, -1100, false);
        p.SetColor(c, 0.3f);
        p.SetScale(0.5f, 0.3f);
        // Random spread of up to 4 plus 7 along dir, so with a unit dir most of the speed points
        // along dir.
        Vector2 vel = UnityEngine.Random.insideUnitCircle * 4 + dir * 7;
        p.SetVelocity(vel);
        p.DieOnLastFrame();
    }
    public void SkullSmoke(SCON scon)
    {
        Particle p = CreateBase("skullParticle2", scon, 0, 12, -110, false);
        p.SetColor(COLBOT.BlendColors(scon.FLICKER.GenColor(0), Camera.main.backgroundColor, 0.5f, 1));
        p.ScatterPosition(0.1f);
        int m = 1;
        // The velocity can be up to 15 in any direction, and the sprite is mirrored when it heads
        // left.
        Vector2 vel = UnityEngine.Random.insideUnitCircle * 15;
        if (vel.x < 0)
        {
            m = -1;
        }
        p.SetScale(m, 1, 0.1f);

        p.SetVelocity(vel);
        p.scon.Exposure = UnityEngine.Random.Range(0.02f, 0.06f);
        p.DieOnLastFrame();
    }
    public void BulletShell(SCON scon, float dir)
    {
        Particle p = CreateBase("sprites", scon, 144, 6, -1000, false);
        p.SetScale(0.6f, 0.1f);
        // SetTime gives the shell a lifetime of 1.5 to 2, over which ScaleWithLife shrinks it.
        p.SetTime(UnityEngine.Random.Range(1.5f, 2f));
        p.ScaleWithLife();
        p.gameObject.AddComponent<BulletShell>().SetDir(dir);
    }
    public void MuzzleFlare(SCON scon, Vector2 dir, Vector2 offset)
    {
        MuzPriv(scon, dir, offset, 1);
        // The two side flares bend dir by (dir.y, ±dir.x·r) scaled by 0.1 to 1. For dir (1,0) that
        // vector is (0, ±r), so one flare leans up and the other down, each at half size.
        MuzPriv(scon, new Vector2(dir.y, dir.x * UnityEngine.Random.Range(0f, 1f)) * UnityEngine.Random.Range(0.1f, 1f) + dir, offset, 0.5f);

        MuzPriv(scon, new Vector2(dir.y, -dir.x * UnityEngine.Random.Range(0f, 1f)) * UnityEngine.Random.Range(0.1f, 1f) + dir, offset, 0.5f);

    }
    void MuzPriv(SCON scon, Vector2 dir, Vector2 offset, float size)
    {
        Particle p = CreateBase("sprites", scon, 6, 6, 200, false);
        float c = 0.7f;
        p.SetColor(COLBOT.BlendColors(new Color(c, c, c), Camera.main.backgroundColor, 0.5f, 1));
        p.SetScale(size, 0.3f);
        p.MovePosition(offset);
        // The speed is about 0.8 along a unit dir, plus up to 0.2 of random drift.
        Vector2 vel = (UnityEngine.Random.insideUnitCircle * 2 + dir * 8) * 0.1f;
        p.SetVelocity(vel);
        p.DieOnLastFrame();
    }

    public void MusicNote(SCON scon, float speed = 25f)
    {
        Particle p = CreateBase("sprites", scon, 219, 6, -1000, false);
        p.SetColor(scon.FLICKER.GenColor(0), 0.3f);
        p.SetScale(0.75f, 0.2f);
        // The direction is up and away from the side scon.Scale.x points to, jittered, normalised
        // and then scaled by speed plus or minus 5. For example, Scale.x 1 and speed 25 send the
        // note up and to the left at 20 to 30.
        Vector2 vel = (UnityEngine.Random.insideUnitCircle * 0.75f + new Vector2(-scon.Scale.x, 1.25f)).normalized * UnityEngine.Random.Range(speed - 5, speed + 5);
        p.SetVelocity(vel);
        p.SetTime(0.75f);
        p.ScaleWithLife();
        // A fixed braking rate of 6, where QuestionMark's braking follows the lifetime instead.
        p.StopWithLife(6);
        p.RandomTurn();
    }
    public void QuestionMark(SCON scon, float speed = 25f)
    {
        Particle p = CreateBase("sprites", scon, 98, 6, -1000, false);
        p.SetColor(scon.FLICKER.GenColor(0), 0.3f);
        p.SetScale(0.75f, 0.2f);
        Vector2 vel = (UnityEngine.Random.insideUnitCircle * 0.75f + new Vector2(-scon.Scale.x, 1.25f)).normalized * UnityEngine.Random.Range(speed - 5, speed + 5);
        p.SetVelocity(vel);
        p.SetTime(1);
        p.ScaleWithLife();
        p.StopWithLife(-1);
    }
    public void SpeechBubbleIndependent(Vector2 pos, Color color, int dir, SpeechSubjectBubble.SpeechBubbleType type)
    {
        Particle p = CreateBase("bigsprites2", pos, 56, 6, -50, false);
        p.SetColor(color, 0.3f);
        p.SetScale(0.75f, 0.2f);
        p.scon.SetScale(0, 0, -1);
        // The bubble is offset 1.28 up and 1.28 toward the side dir points to. The final SetScale
        // mirrors it by -dir and replaces the 0.75 scale as the base size.
        p.MovePosition(new Vector2(Mathf.Sign(dir) * 1.28f, 1.28f));
        Vector2 vel = Vector2.up + UnityEngine.Random.insideUnitCircle * 0.2f;
        p.SetVelocity(vel);
        p.SetTime(0.75f);
        p.StopWithLife(-1f);
        SpeechSubjectBubble ssb = p.gameObject.AddComponent<SpeechSubjectBubble>();
        ssb.Setup(type, vel);
        p.SetScale(-dir, 1, 0.1f);
    }
    public void SpeechBubble(SCON scon, SpeechSubjectBubble.SpeechBubbleType type)
    {
        Particle p = CreateBase("bigsprites2", scon, 56, 6, -50, false);
        p.SetColor(scon.FLICKER.GenColor(0), 0.3f);
        p.SetScale(0.75f, 0.2f);
        p.scon.SetScale(0, 0, -1);
        p.MovePosition(new Vector2(Mathf.Sign(scon.Scale.x) * 1.28f, 1.28f));
        Vector2 vel = Vector2.up + UnityEngine.Random.insideUnitCircle * 0.2f;
        p.SetVelocity(vel);
        p.SetTime(0.75f);
        p.StopWithLife(-1f);
        SpeechSubjectBubble ssb = p.gameObject.AddComponent<SpeechSubjectBubble>();
        ssb.Setup(type, vel);
        // After the 1.28 offset toward Mathf.Sign(scon.Scale.x), the bubble lies left of scon
        // exactly when that sign is negative, which gives dir 1. The result is the same mirroring
        // SpeechBubbleIndependent gives when its dir equals minus that sign.
        int dir = -1;
        if (p.transform.position.x < scon.transform.position.x)
        {
            dir = 1;
        }
        p.SetScale(dir, 1, 0.1f);
    }
    public void SpeechBubble(SCON scon, SCON subjectmatter, bool question = false)
    {
        Particle p = CreateBase("bigsprites2", scon, 56, 6, -50, false);
        p.SetColor(scon.FLICKER.GenColor(0), 0.3f);
        p.SetScale(0.75f, 0.2f);
        p.scon.SetScale(0, 0, -1);
        p.MovePosition(new Vector2(Mathf.Sign(scon.Scale.x) * 1.28f, 1.28f));
        Vector2 vel = (UnityEngine.Random.insideUnitCircle * 0.5f + new Vector2(0f, 1.25f)).normalized * UnityEngine.Random.Range(6f, 10f);
        p.SetVelocity(Vector2.up + UnityEngine.Random.insideUnitCircle * 0.2f);
        p.SetTime(0.75f);
        p.StopWithLife(-1f);
        SpeechSubjectBubble ssb = p.gameObject.AddComponent<SpeechSubjectBubble>();
        ssb.Setup(subjectmatter);
        if (question)
        {
            ssb.AddQuestionMark();
        }
        int dir = -1;
        if (p.transform.position.x < scon.transform.position.x)
        {
            dir = 1;
        }
        p.SetScale(dir, 1, 0.1f);
    }
    public void ThoughtBubble(SCON scon, SpeechSubjectBubble.SpeechBubbleType type)
    {
        // Thought bubbles start at frame 50 of the sheet, where speech bubbles start at 56.
        Particle p = CreateBase("bigsprites2", scon, 50, 6, -50, false);
        p.SetColor(scon.FLICKER.GenColor(0), 0.3f);
        p.SetScale(0.75f, 0.2f);
        p.scon.SetScale(0, 0, -1);
        p.MovePosition(new Vector2(Mathf.Sign(scon.Scale.x) * 1.28f, 1.28f));
        Vector2 vel = (UnityEngine.Random.insideUnitCircle * 0.5f + new Vector2(0f, 1.25f)).normalized * UnityEngine.Random.Range(6f, 10f);
        p.SetVelocity(Vector2.up + UnityEngine.Random.insideUnitCircle * 0.2f);
        p.SetTime(0.75f);
        p.StopWithLife(-1f);
        SpeechSubjectBubble ssb = p.gameObject.AddComponent<SpeechSubjectBubble>();
        ssb.Setup(type);
        int dir = -1;
        if (p.transform.position.x < scon.transform.position.x)
        {
            dir = 1;
        }
        p.SetScale(dir, 1, 0.1f);
    }
    public void ExclamationPoint(SCON scon, float speed = 25f)
    {
        Particle p = CreateBase("sprites", scon, 138, 6, -1000, false);
        p.SetColor(scon.FLICKER.GenColor(0), 0.3f);
        p.SetScale(0.75f, 0.2f);
        // Unlike MusicNote and QuestionMark, this one heads toward the side scon.Scale.x points
        // to.
        Vector2 vel = (UnityEngine.Random.insideUnitCircle * 0.75f + new Vector2(scon.Scale.x, 1.25f)).normalized * UnityEngine.Random.Range(speed - 5, speed + 5);
        p.SetVelocity(vel);
        p.SetTime(1);
        p.ScaleWithLife();
        p.StopWithLife(-1);
    }
    public void DoubleJumpEffect(Player player, float jumpdelay)
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject g = new GameObject("FakeTile");
            g.transform.parent = container.transform;
            // The offsets grow with i, are randomised to 75 to 100 percent and alternate sides. i
            // 0 gives 0, i 1 gives 0.225 to 0.3, i 2 gives -0.6 to -0.45, and i 3 gives 0.675 to
            // 0.9.
            float pos = i * 0.3f;
            pos = UnityEngine.Random.Range(pos * 0.75f, pos);
            if (i % 2 == 0)
            {
                pos *= -1;
            }
            g.AddComponent<PlayerDoubleJumpEffect>().Setup(player, i, jumpdelay, new Vector2(pos, 0));
        }
    }
    public void BubblePop(SCON scon)
    {
        // The particle draws on the source's own sorting layer.
        Particle p = CreateBase("bigsprites", scon, 56, 6, scon.SortingLayer, false);
        p.SetColor(scon.FLICKER.GenColor(0), 0.3f);
        p.RandomizeRotation();
        p.DieOnLastFrame();
        p.SetScale(scon.Scale.x, 0.05f);
        p.SetColor(scon.GetColor(0));
    }
    public void FairyDust(SCON scon)
    {
        Particle p = CreateBase("sprites", scon, 63, 12, scon.SortingLayer, false);
        p.RandomizeRotation();
        p.DieOnLastFrame();
        p.SetScale(1, 0.2f);
        p.SetColor(COLBOT.BlendColors(COLBOT.GENCOLOR(0.5f, 0.7f, 1, 1), Camera.main.backgroundColor, 0.5f, 1));
        p.MovePosition(UnityEngine.Random.insideUnitCircle * 0.25f);
        p.SetSortingOrder(UnityEngine.Random.Range(-2000, -1500));
        // SetTime after DieOnLastFrame turns last-frame mode off again, so the dust ends on its
        // 0.25 to 0.75 lifetime while shrinking.
        p.SetTime(UnityEngine.Random.Range(0.25f, 0.75f));
        p.ScaleWithLife();
    }
    public void Flare(SCON scon, int amount = 3)
    {
        Flare(scon, Vector2.up, amount, 0.64f);
    }
    public void Flare(SCON scon, Vector2 dir, int amount = 3, float scatter = 0.64f)
    {
        for (int i = 0; i < amount; i++)
        {
            // As with Spark, each flare waits as many frame ends as its index. Position and color
            // are captured now, so later flares don't follow the SCON if it moves.
            StartCoroutine(flareCO(scon.transform.position, scon.flicker.GenColor(0), dir, scatter, i));
        }
    }
    IEnumerator flareCO(Vector2 pos, Color c, Vector2 dir, float scatter, int r)
    {
        int i = 0;
        while (i < r)
        {
            yield return new WaitForEndOfFrame();
            i++;
        }
        // The start frame is a random one from 63 to 66.
        int start = UnityEngine.Random.Range(0, 4);
        Particle p = CreateBase("sprites", pos, 63 + start, 6, -1200, false);
        p.SetColor(c, 0);
        p.SetVelocity(dir * UnityEngine.Random.Range(1f, 2f));
        p.ScaleWithLife();
        p.ScatterPosition(scatter);
        p.SetTime(UnityEngine.Random.Range(1f, 1.5f));
        // Relative variation 0.3 gives a width of 0.255 to 0.345 and a height of 0.85 to 1.15.
        p.SetScale(0.3f, 1, 0.3f);
    }
}
