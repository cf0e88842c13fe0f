/*
 * The track props and the camera, on objects built the way a scene holds them, and
 * the physics the race rests on.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PropsTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a reset engine.
    /// </summary>
    public PropsTests() { Engine.Reset(); }

    /// <summary>A GameMgr as the level sees it, not woken, with a race under way or not.</summary>
    static GameMgr Game(bool playing)
    {
        var holder = new GameObject("GameMgr");
        // Inactive holders keep GameMgr and Player from waking while they are wired up.
        holder.SetActive(false);
        var game = holder.AddComponent<GameMgr>();
        // Props read the static instance, so it is set before any of them runs.
        GameMgr.instance = game;
        var player = new GameObject("Player");
        player.SetActive(false);
        game.SetPlayer(player.AddComponent<Player>());
        game.SetRace(new GameObject("RaceEnd").transform);
        if (playing) game.GameStart();
        return game;
    }

    static Word Letter(Vector3 at)
    {
        var go = new GameObject("Word");
        go.transform.position = at;
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        new GameObject("a").transform.SetParent(go.transform);
        go.transform.GetChild(0).gameObject.AddComponent<ModelsParameters>();
        var word = go.AddComponent<Word>();
        // The water splash lives on the word itself and the ice burst on a separate object.
        word.waterP = go.AddComponent<ParticleSystem>();
        word.iceP = new GameObject("IceP").AddComponent<ParticleSystem>();
        return word;
    }

    static BoxCollider Box(string name, Vector3 at, bool trigger, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.position = at;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        return box;
    }

    [Fact]
    public void Water_SlowsSinkingPinsSwimSpeedAndThrottlesTheSplash()
    {
        Game(true);
        // Centred at z 3 with depth 8, the water spans z -1 to 7 and y -2 to 2, so the word at (0,
        // 0, 1) starts inside it.
        Box("Water", new Vector3(0, 0, 3), true, LayerMask.NameToLayer("Water")).size = new Vector3(4, 4, 8);
        var word = Letter(new Vector3(0, 0, 1));
        var rb = word.GetComponent<Rigidbody>();
        rb.velocity = new Vector3(0, -5, 4);
        World.Frames(1);
        // One frame in the water turns a fall of -5 into -3 and cuts the forward speed of 4 to
        // about 1, where it stays.
        Assert.Equal(-3, rb.velocity.y);
        Assert.InRange(rb.velocity.z, 1, 1.05f);
        int before = word.waterP.m_PlayCount;
        World.Frames(50);
        Assert.InRange(rb.velocity.z, 1, 1.05f);
        // Over 50 frames the splash plays only 4 or 5 times, not once per frame.
        Assert.InRange(word.waterP.m_PlayCount - before, 4, 5);
    }

    [Fact]
    public void SpeedUpArea_ReplacesTheVelocityOncePerStart()
    {
        var game = Game(false);
        // The area exists before GameStart, so that start arms it.
        var area = Box("SpeedUp", new Vector3(0, 0, 1), true).gameObject.AddComponent<SpeedUpArea>();
        area.speedUpAdd = 6;
        game.GameStart();
        var first = Letter(new Vector3(0, 0, 1));
        World.Frames(2);
        // The first word gets a forward speed of 6 from speedUpAdd, while a second word in the
        // same start gets no boost and stays between 0 and 1.
        Assert.InRange(first.GetComponent<Rigidbody>().velocity.z, 6, 6.05f);
        var second = Letter(new Vector3(0, 0, 1));
        World.Frames(2);
        Assert.InRange(second.GetComponent<Rigidbody>().velocity.z, 0, 1);
    }

    [Fact]
    public void TriggerItems_AreArmedByEachStartAndSpentByTheirFirstWord()
    {
        Game(false);
        var particle = new GameObject("Sparks").AddComponent<ParticleSystem>();
        var item = Box("Gate", Vector3.zero, true).gameObject.AddComponent<TriggerToPlayParticle>();
        item.particle = particle;
        var word = Letter(new Vector3(0, 0, 5));
        // Each call moves the word out of the gate and then into it, one frame apiece, so each
        // call is one fresh entry.
        void PassThrough() { word.transform.position = new Vector3(0, 0, 5); World.Frames(1); word.transform.position = Vector3.zero; World.Frames(1); }

        PassThrough();
        // Before any start the item is not armed and plays nothing.
        Assert.Equal(0, particle.m_PlayCount);
        GameEvents.onGameStart();
        PassThrough();
        // After a start, two passes play it only once; the next start arms it again.
        PassThrough();
        Assert.Equal(1, particle.m_PlayCount);
        GameEvents.onGameStart();
        PassThrough();
        Assert.Equal(2, particle.m_PlayCount);
    }

    [Fact]
    public void LevelEnd_FiresOnceForTheFirstWordWhilePlaying()
    {
        var game = Game(false);
        int ends = 0;
        GameEvents.onLevelEnd = () => ends++;
        // LevelEnd is a solid box, so the word hits it rather than passing through.
        var end = Box("LevelEnd", new Vector3(0, 0, 2), false).gameObject.AddComponent<LevelEnd>();
        end.p = new GameObject("Confetti").AddComponent<ParticleSystem>();
        game.GameStart();
        var word = Letter(Vector3.zero);
        word.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        World.Frames(10);
        Assert.Equal(1, ends);
        Assert.Equal(1, end.p.m_PlayCount);
        // The box's front face is at z 1.5 and a default box is 1 deep, so the stopped word stays
        // below z 1.
        Assert.True(word.transform.position.z < 1);
        // The static event is cleared so later tests do not count into this one.
        GameEvents.onLevelEnd = null;
    }

    [Fact]
    public void IceCollision_StopsTheBodyPlaysIceParticlesAndTheHitAnimation()
    {
        Game(true);
        // Ice is a solid box on the Ice layer, and the collision stops the word short of it.
        var ice = Box("Ice", new Vector3(0, 0, 2), false, LayerMask.NameToLayer("Ice"));
        var hit = ice.gameObject.AddComponent<HitToPlayAnimation>();
        hit.an = ice.gameObject.AddComponent<Animator>();
        hit.anName = "Crack";
        var word = Letter(Vector3.zero);
        var rb = word.GetComponent<Rigidbody>();
        rb.velocity = new Vector3(0, 0, 10);
        World.Frames(10);
        // One hit plays the ice burst once and the Crack state, and leaves playTimes at 0.
        Assert.Equal(1, word.iceP.m_PlayCount);
        Assert.Equal("Crack", hit.an.m_State);
        Assert.Equal(0, hit.playTimes);
        Assert.True(word.transform.position.z < 1);

        hit.an.Play("Idle");
        // A second hit once the count is spent does not replay the animation.
        rb.velocity = new Vector3(0, 0, 10);
        World.Frames(5);
        Assert.Equal("Idle", hit.an.m_State);
    }

    [Fact]
    public void HitToPlayAnimation_InTriggerModeIgnoresCollisionsAndCountsDown()
    {
        Game(false);
        var gate = Box("Gate", Vector3.zero, true);
        var hit = gate.gameObject.AddComponent<HitToPlayAnimation>();
        // In trigger mode each entry counts playTimes down from 2; the third of three passes finds
        // 0, and the count does not go below it.
        hit.isTrigger = true;
        hit.playTimes = 2;
        hit.an = gate.gameObject.AddComponent<Animator>();
        hit.anName = "Open";
        var word = Letter(new Vector3(0, 0, 5));
        for (int i = 0; i < 3; i++)
        {
            word.transform.position = Vector3.zero; World.Frames(1);
            word.transform.position = new Vector3(0, 0, 5); World.Frames(1);
        }
        Assert.Equal(0, hit.playTimes);
        Assert.Equal("Open", hit.an.m_State);
    }

    [Fact]
    public void HitToShowOther_HidesItselfAndShowsTheOthers()
    {
        Game(false);
        var shown = new GameObject("Reward");
        shown.SetActive(false);
        var hider = Box("Crate", Vector3.zero, true).gameObject.AddComponent<HitToShowOther>();
        hider.toShowList = new List<GameObject> { shown };
        Letter(Vector3.zero);
        // One frame with a word inside the trigger hides the crate and shows every listed object.
        World.Frames(1);
        Assert.False(hider.gameObject.activeSelf);
        Assert.True(shown.activeSelf);
    }

    [Fact]
    public void RandomSpeedWhenShow_FlingsBackwardsAndHidesAfterTwoSeconds()
    {
        var piece = new GameObject("Piece");
        piece.SetActive(false);
        var fling = piece.AddComponent<RandomSpeedWhenShow>();
        fling.rb = piece.AddComponent<Rigidbody>();
        // Activation sets a backward speed between -8 and -3 and a fixed spin of (7, 2, 4).
        piece.SetActive(true);
        Assert.InRange(fling.rb.velocity.z, -8, -3);
        Assert.Equal(new Vector3(7, 2, 4), fling.rb.angularVelocity);
        // The piece is still shown after 95 frames and is hidden by 105.
        World.Frames(95);
        Assert.True(piece.activeSelf);
        World.Frames(10);
        Assert.False(piece.activeSelf);
    }

    [Fact]
    public void AutoRotateAndParticleFollow_SpinAndTrackTheirParent()
    {
        var spinner = new GameObject("Coin").AddComponent<AutoRotate>();
        spinner.rotationSpeed = new Vector3(0, 90, 0);
        var follow = new GameObject("Trail").AddComponent<ParticleFollow>();
        follow.offset = new Vector3(0, -1, 0);
        follow.transform.SetParent(spinner.transform);
        // Fifty frames turn the coin 90 degrees on y; a step of 90 per frame would end at 180.
        World.Frames(50);
        Assert.Equal(90, spinner.transform.eulerAngles.y, 1);
        spinner.transform.position = new Vector3(3, 0, 0);
        World.Frames(1);
        // The trail sits at its parent's position plus the offset, and it keeps a y angle of 0
        // even though its parent has turned.
        Assert.Equal(new Vector3(3, -1, 0), follow.transform.position);
        Assert.Equal(0, follow.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void Camera_FollowsPlacesTurnsAndShakes()
    {
        var cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        var controller = cam.AddComponent<CameraController>();
        var target = new GameObject("Target").transform;
        controller.SetToTarPos(new Vector3(0, 5, -8), new Vector3(30, 0, 0));
        // SetToTarPos applies the angle at once.
        Assert.Equal(30, cam.transform.eulerAngles.x, 2);

        controller.StartFollow(target, new Vector3(0, 5, -8));
        target.position = new Vector3(0, 0, 10);
        World.Frames(10);
        float midway = cam.transform.position.z;
        // Ten frames into the follow, the camera lies between its start and the target plus
        // offset.
        Assert.InRange(midway, -7.9f, 1.9f);
        World.Frames(100);
        // The target at z 10 plus the offset's -8 gives a resting z of 2.
        Assert.Equal(2, cam.transform.position.z, 2);

        controller.TweenToRotation(new Vector3(10, 0, 0), 0.4f);
        World.Frames(10);
        // The 0.4 tween from 30 to 10 is partway after 10 frames and done by 25.
        Assert.InRange(cam.transform.eulerAngles.x, 10.5f, 29.5f);
        World.Frames(15);
        Assert.Equal(10, cam.transform.eulerAngles.x, 2);

        controller.Shake(0.2f);
        World.Frames(1);
        Assert.NotEqual(new Vector3(0, 5, 2), cam.transform.position);
        World.Frames(100);
        // Shaking moves the camera, and it settles back exactly on the follow position (0, 5, 2).
        Assert.Equal(new Vector3(0, 5, 2), cam.transform.position);
    }
}
