/*
 * Gameplay tests on a running scene: firing and jumping from mouse, keys and touches, the input
 * lock, dash, camera follow and shake, enemy kills, HUD readouts, and power-ups from pickup
 * through expiry. Helpers set things up: Landed starts a story run and waits out the entrance,
 * Click and PressZ press and release through the host with frames between, HaveIntel sets lifetime
 * intel and goes back to the menu so unlocks follow it, and TakePickup forces a pickup type and
 * delivers its trigger directly. Many tests call HaveIntel first because which power-ups and
 * levels apply depends on lifetime intel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = PowerUpData.PowerUpType;

public class GameplayTests : SceneTest
{
    /// <summary>
    /// Read on every use, so it always gives the manager of the scene that is running now.
    /// </summary>
    static PowerUpsManager PowerUps { get { return Singleton<PowerUpsManager>.Instance; } }

    static PlayerTankBullet[] Shells { get { return Object.FindObjectsOfType<PlayerTankBullet>(); } }

    /// <summary>Into a story run, and on until the tank has landed (which ends its entrance).</summary>
    static PlayerTank Landed()
    {
        StartStoryRun();
        // One second is expected to cover the entrance and the landing; the asserts stop the test
        // early if it does not.
        Program.Run(1f);
        Assert.False(Game.Player.entrance);
        Assert.False(Game.Player.isInTheAir);
        return Game.Player;
    }

    /// <summary>The host's "mouse" action: button 0 down for a frame and up at a point on the right.</summary>
    static void Click()
    {
        // The button stays down for one 60th-second frame, and 0.25 seconds after release let the
        // shot spawn and start moving before the caller checks it.
        var point = new Vector3(600, 300, 0);
        EngineHost.Mouse(0, true, point);
        Program.Run(1f / 60f);
        EngineHost.Mouse(0, false, point);
        Program.Run(0.25f);
    }

    static void PressZ()
    {
        // Z is held for one frame and released with another, so the jump is a single press.
        EngineHost.Key(KeyCode.Z, true);
        Program.Run(1f / 60f);
        EngineHost.Key(KeyCode.Z, false);
        Program.Run(1f / 60f);
    }

    /// <summary>The lifetime intel of a player back in the menu after a run: levels catch up on the reload.</summary>
    static void HaveIntel(int intel)
    {
        // The intel has to be set before BackToMenu, because the reload is what reads it.
        PlayerData.TotalStatistics.intelCollected = intel;
        Game.BackToMenu();
        Program.Run(1f);
    }

    /// <summary>Drives on until PowerUpsManager has placed a pickup of the type, and the tank takes it.</summary>
    static PowerUpPickup TakePickup(Type type)
    {
        // The debug list makes the next pickup placed be of this type.
        GlobalSettings.DebugSpawnList.Add(type);
        // The first pickup lies 80 units on; PowerUpsManager places it once it is 30 units ahead.
        Game.Player.transform.position += new Vector3(30, 0, 0);
        // RunUntil keeps the game running until a pickup exists and returns it.
        var pickup = RunUntil(() => Object.FindObjectOfType<PowerUpPickup>());
        // The trigger is sent straight to the pickup with the tank's collider, so the test does
        // not depend on physics bringing them together.
        EngineHost.Send(pickup.gameObject, "OnTriggerEnter2D", Game.Player.GetComponent<Collider2D>());
        Program.Run(0.1f);
        return pickup;
    }

    [Fact]
    public void TheMouseFiresAShellAndZJumps()
    {
        var player = Landed();

        Click();
        // Exactly one shell of the default type, named after ResourcesManager's playerBullet and
        // moving right.
        var shell = Assert.Single(Shells);
        Assert.Equal(BulletType.Default, shell.BulletType);
        Assert.StartsWith(PersistentSingleton<ResourcesManager>.Instance.playerBullet.name, shell.name);
        Assert.True(shell.GetComponent<Rigidbody2D>().velocity.x > 0);

        PressZ();
        Assert.Equal(1, player.jumpCount);
        Assert.True(player.isInTheAir);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NothingReachesTheTankWhileInputIsLocked()
    {
        var player = Landed();

        InputManager.Lock();
        // While locked, neither the click nor Z reaches the tank: no shell and no jump.
        Click();
        PressZ();
        Assert.Empty(Shells);
        Assert.Equal(0, player.jumpCount);

        InputManager.Unlock();
        Click();
        Assert.Single(Shells);
    }

    [Fact]
    public void LocksNestAndAnUnlockWithoutALockDoesNotOpenTheNextLock()
    {
        var player = Landed();

        // This Unlock comes without any Lock; it must not count against the two locks that follow.
        InputManager.Unlock();
        InputManager.Lock();
        InputManager.Lock();
        // Two locks need two unlocks, so after one unlock Z still does nothing.
        InputManager.Unlock();
        PressZ();
        Assert.Equal(0, player.jumpCount);

        InputManager.Unlock();
        PressZ();
        Assert.Equal(1, player.jumpCount);
    }

    [Fact]
    public void ATapOnTheRightHalfFiresOnceThoughTheMouseMirrorsIt()
    {
        Landed();
        var at = new Vector2(UnityEngine.Screen.width * 0.75f, UnityEngine.Screen.height / 2f);
        // Each phase is sent both as a touch and as the mouse mirroring it at the same point, one
        // frame apiece; exactly one shell means the mirrored mouse press is not counted as a
        // second shot.
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            EngineHost.Touches(new Touch { fingerId = 0, position = at, phase = phase });
            EngineHost.Mouse(0, phase == TouchPhase.Began, at);
            Program.Run(1f / 60f);
        }
        Assert.Single(Shells);
    }

    [Fact]
    public void AFingerKeepsItsHalfUntilItLiftsOrIsCanceledAndTheNextLeftTouchJumps()
    {
        var player = Landed();
        float left = UnityEngine.Screen.width * 0.25f, right = UnityEngine.Screen.width * 0.75f;
        // Sends one touch phase for finger 0 at height 300 and runs one frame.
        System.Action<TouchPhase, float> touch = (phase, x) =>
        {
            EngineHost.Touches(new Touch { fingerId = 0, position = new Vector2(x, 300), phase = phase });
            Program.Run(1f / 60f);
        };
        System.Action jumpsOnLeftTouch = () =>
        {
            // A second to land, a check that the tank is on the ground, then a left-half touch
            // must lift it.
            Program.Run(1f);
            Assert.False(player.isInTheAir);
            touch(TouchPhase.Began, left);
            Assert.True(player.isInTheAir);
        };

        // A jump whose finger slides over to the fire side before it lifts.
        jumpsOnLeftTouch();
        // The finger ends on the right half, yet no shell is fired: it keeps the side it started
        // on.
        touch(TouchPhase.Moved, right);
        touch(TouchPhase.Ended, right);
        Assert.Empty(Shells);
        jumpsOnLeftTouch();
        // Canceling ends the touch like lifting does, so the next left touch jumps again.
        touch(TouchPhase.Canceled, left);
        jumpsOnLeftTouch();
    }

    [Fact]
    public void ADashAtAnEnemyItNeverReachesEndsAfterASecondWithGravityBack()
    {
        HaveIntel(3000);
        var player = Landed();
        var body = player.GetComponent<Rigidbody2D>();
        float gravity = body.gravityScale;
        // Dash at level 0; HaveIntel(3000) before the run makes it available.
        PowerUps.ApplyPowerUp(Type.DASH, 0, true);
        Create(EnemyManager.EnemyType.TANK, 10);
        Program.Run(0.2f);
        player.ApplyDash();
        Program.Run(0.5f);
        Assert.True(player.isDashing);
        // Gravity is switched off while dashing and must come back to the saved value once the
        // dash ends, 1.5 seconds after it began.
        Assert.Equal(0f, body.gravityScale);
        Program.Run(1f);
        Assert.False(player.isDashing);
        Assert.Equal(gravity, body.gravityScale);
    }

    [Fact]
    public void TheSmartCameraFollowsTheTankOverNoGroundAndAShakeMovesIt()
    {
        var player = Landed();
        var camera = CameraScript.Instance;
        // The smart camera is switched on only for this test.
        camera.smartCamera = true;
        // Sixty units up, the camera's ray finds no ground below the tank.
        player.transform.position += new Vector3(0, 60, 0);
        Program.Run(2f);
        // After two seconds the camera must be within 20 units below the raised tank.
        Assert.True(camera.transform.position.y > player.transform.position.y - 20);

        float y = camera.transform.position.y;
        CameraScript.Shake(Vector2.up, 0.01f, 1f);
        Program.Run(0.05f);
        // 0.05 seconds into an upward shake, the camera has risen more than 0.5 units above where
        // it rested.
        Assert.True(camera.transform.position.y > y + 0.5f);
    }

    [Fact]
    public void TakenBalloonsHangOnStringsFromTheTankAndPopWhenItRisesTooHigh()
    {
        HaveIntel(3000);
        var player = Landed();
        TakePickup(Type.BALLOONS);
        // The first pickup of a kind opens the tutorial screen; Continue closes it so the game
        // runs on.
        Screen<PowerUpTutorialScreen>().OnButton_Continue();
        Program.Run(0.1f);

        var balloons = player.GetComponentInChildren<Balloons>().transform;
        // Taking the pickup hangs three balloons under the Balloons object.
        Assert.Equal(3, balloons.childCount);
        var balloon = balloons.GetChild(0);
        // The string's end follows the balloon (a frame behind the tank's move).
        Assert.InRange(Vector2.Distance(balloon.GetComponent<DistanceJoint2D>().anchor + (Vector2)balloon.position, balloon.GetComponent<LineRenderer>().GetPosition(1)), 0f, 0.5f);

        // Raising the tank 25 units is too high for the balloons: they all pop, the power-up ends
        // and three pop effects are left.
        player.transform.position += new Vector3(0, 25, 0);
        Program.Run(0.1f);
        Assert.DoesNotContain(Type.BALLOONS, PowerUps.activePowerUps);
        Assert.Equal(0, balloons.childCount);
        Assert.Equal(3, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name.StartsWith("BalloonPopFx")));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TouchingAPickupAppliesItsPowerUpShowsItOnTheHudAndItEndsAfterItsDuration()
    {
        var player = Landed();
        // The data is read before the pickup so its name and duration can be compared afterwards.
        var data = PlayerData.powerUpsData[Type.DOUBLE_JUMP];
        var pickup = TakePickup(Type.DOUBLE_JUMP);

        // The pickup is destroyed on contact and reads false through its bool conversion.
        Assert.False(pickup);
        Assert.Equal(new[] { Type.DOUBLE_JUMP }, PowerUps.activePowerUps);
        Assert.Equal(2, player.maxJumpCount);
        var hud = Screen<HUDScreen>();
        Assert.Equal(data.name, hud.powerUpNameText.text);
        var icon = Assert.Single(hud.powerUpGrid.GetComponentsInChildren<Image>());
        Assert.Equal("ico_powerup_double_jump_1", icon.sprite.name);

        // The first pickup of a kind explains it, with the game held until Continue.
        Assert.True(Screen<PowerUpTutorialScreen>().IsVisible);
        Program.Run(1f);
        // A second has passed, yet the timer still holds the full duration, because the tutorial
        // holds the game.
        Assert.Equal(new[] { data.CurrentDuration() }, PowerUps.activePowerUpTimes);
        Screen<PowerUpTutorialScreen>().OnButton_Continue();
        Program.Run(data.CurrentDuration() - 1f);
        Assert.Contains(Type.DOUBLE_JUMP, PowerUps.activePowerUps);
        // About one second before the end, the HUD timer image has almost emptied.
        Assert.InRange(hud.powerupTimers[0].fillAmount, 0.01f, 0.1f);

        // 1.2 more seconds carry past the end: the power-up, the extra jump and its HUD icon are
        // all gone.
        Program.Run(1.2f);
        Assert.Empty(PowerUps.activePowerUps);
        Assert.Equal(1, player.maxJumpCount);
        Assert.Empty(hud.powerUpGrid.GetComponentsInChildren<Image>());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APlayerShellKillsAnEnemyWithAnExplosion()
    {
        Landed();
        // The enemy stands 4 units right of the camera's centre, in the path of the shell the
        // click fires.
        var at = CameraScript.Instance.transform.position + new Vector3(4, 0, 10);
        var enemy = Singleton<EnemyManager>.Instance.CreateEnemy(EnemyManager.EnemyType.TANK, at, true);
        Click();
        var shell = Assert.Single(Shells);

        // The hit is delivered straight to the shell, with no physics step in between.
        EngineHost.Send(shell.gameObject, "OnTriggerEnter2D", enemy.GetComponent<Collider2D>());

        Assert.True(enemy.destroyed);
        // The enemy is marked destroyed at once, the shell is deactivated, and an explosion
        // appears at the enemy's position.
        Assert.False(shell.gameObject.activeSelf);
        Assert.Contains(PersistentSingleton<EffectsManager>.Instance.GetComponentsInChildren<ParticleSystem>(),
            fx => fx.name.StartsWith("BasicExplosion") && fx.transform.position == enemy.transform.position);
        Program.Run(0.2f);
        // The enemy's object is only deactivated after a short run, and the kill is counted once.
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(1, Singleton<Statistics>.Instance.EnemiesKilled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheSummaryGetsThePowerUpLevelsPassedBetweenTwoIntelTotalsAndTheNextOne()
    {
        // Between 10 and 45 intel, RAPID_FIRE at 20 and BALLOONS at 40 are passed, and SMASH at 70
        // is the next one.
        var passed = PowerUpsManager.GetPowerupsBetween(10, 45);

        Assert.Equal(new[] { Type.RAPID_FIRE, Type.BALLOONS, Type.SMASH }, passed.Select(u => u.powerup.type));
        Assert.Equal(new[] { 20, 40, 70 }, passed.Select(u => u.unlockValue));
        Assert.Equal(new[] { 0.5f, 0f, 0f }, passed.Select(u => u.startProgress));
        // The expected progress fits measuring from the previous unlock value: 10 is half of 0 to
        // 20, giving 0.5, and 45 is 5 into the 30 from 40 to 70, giving 5/30; levels not yet
        // reached start at 0.
        Assert.Equal(new[] { 1f, 1f, 5f / 30f }, passed.Select(u => u.currentProgress));
        Assert.DoesNotContain(passed, u => u.isLast);
    }

    [Fact]
    public void TheLastLevelPassedIsMarkedLastAndNothingIsListedOnceAllAreUnlocked()
    {
        // 1900 to 2100 passes only the final level, level 3, which is marked last.
        var last = Assert.Single(PowerUpsManager.GetPowerupsBetween(1900, 2100));
        Assert.True(last.isLast);
        Assert.Equal(3, last.powerupLevel);
        // From 2000 on every level is already unlocked, so nothing is listed.
        Assert.Empty(PowerUpsManager.GetPowerupsBetween(2000, 2100));
    }

    [Fact]
    public void TimersStopWhilePausedAndPickingAnActivePowerUpAgainGivesItsFullTimeBack()
    {
        Landed();
        PowerUps.ApplyPowerUp(Type.BIG_BULLET, 0, true);
        Program.Run(2f);
        float left = PowerUps.activePowerUpTimes[0];
        // Two seconds into a 12-second timer leave about 10, with a small margin for frame timing.
        Assert.InRange(left, 9.8f, 10.2f);

        Game.Pause();
        Program.Run(2f);
        // While paused the remaining time does not move at all.
        Assert.Equal(left, PowerUps.activePowerUpTimes[0]);
        Game.Resume();

        PowerUps.ApplyPowerUp(Type.BIG_BULLET, 0, true);
        // Applying an active power-up again resets its timer to the full 12 seconds instead of
        // adding a second entry.
        Assert.Equal(new[] { 12f }, PowerUps.activePowerUpTimes);
    }

    [Fact]
    public void AtMostMaxPowerUpsCountAreActiveTheOldestMakesRoomAndALockedOneIsNotApplied()
    {
        HaveIntel(100);
        var player = Landed();
        foreach (var type in new[] { Type.DOUBLE_JUMP, Type.BIG_BULLET, Type.RAPID_FIRE, Type.SMASH })
            PowerUps.ApplyPowerUp(type, PlayerData.powerUpsData[type].UnlockedLevel, true);
        // At 100 intel LASER is still locked, so applying it changes nothing.
        PowerUps.ApplyPowerUp(Type.LASER, PlayerData.powerUpsData[Type.LASER].UnlockedLevel, true);

        // Four are applied, but only PlayerData.maxPowerUpsCount stay active, and here that is 3:
        // the oldest, DOUBLE_JUMP, was dropped.
        Assert.Equal(new[] { Type.BIG_BULLET, Type.RAPID_FIRE, Type.SMASH }, PowerUps.activePowerUps);
        Assert.Equal(PlayerData.maxPowerUpsCount, PowerUps.activePowerUpTimes.Count);
        // Dropping DOUBLE_JUMP also undoes its effect, so the tank is back to one jump.
        Assert.Equal(1, player.maxJumpCount);
        Assert.True(player.activeSmash);
        Assert.Equal(0.3f, player.rapidFire);
        Assert.False(player.activeLaser);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AMassEffectShotLiftsAnEnemyThatCountsAsAKillOnceItLeavesTheScreen()
    {
        HaveIntel(620);
        Landed();
        PowerUps.ApplyPowerUp(Type.MASS_EFFECT, 0, true);
        var enemy = Singleton<EnemyManager>.Instance.CreateEnemy(EnemyManager.EnemyType.TANK, CameraScript.Instance.transform.position + new Vector3(4, 0, 10), true);
        Click();
        // With MASS_EFFECT active, the click fires an MELaser instead of a shell.
        Assert.Empty(Shells);
        var shot = Assert.Single(Object.FindObjectsOfType<MELaser>());

        EngineHost.Send(shot.gameObject, "OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
        // A hit enemy is held in objectsHitByMEGun rather than destroyed; it stops attacking and
        // gives 1 intel.
        Assert.Contains(enemy, PowerUps.objectsHitByMEGun);
        Assert.False(enemy.destroyed);
        Assert.False(enemy.attack);
        Assert.Equal(1, PlayerData.intelCollected);

        // Lifting the enemy 30 units takes it off screen, which removes it from the list and
        // counts it as one kill.
        enemy.transform.position += new Vector3(0, 30, 0);
        Program.Run(0.1f);
        Assert.Empty(PowerUps.objectsHitByMEGun);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(1, Singleton<Statistics>.Instance.EnemiesKilled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheForceFieldTakesItsShieldLifeInHitsThenTheMushroomOneHitBeforeTheTankLosesHp()
    {
        HaveIntel(400);
        var player = Landed();
        PowerUps.ApplyPowerUp(Type.FORCE_FIELD, 0, true);
        PowerUps.ApplyPowerUp(Type.MUSHROOM, 0, true);
        // MUSHROOM scales the tank by 1.5, and ending it brings the scale back to one.
        Assert.Equal(Vector3.one * 1.5f, player.transform.localScale);
        float hp = player.HP;
        // Each call spawns an enemy shell on the tank and sends its trigger with the tank's
        // collider.
        System.Action hit = () => EngineHost.Send(ProjectileManager.Spawn<GameObject>(BulletType.EnemyDefault, player.transform.position, Quaternion.identity),
            "OnTriggerEnter2D", player.GetComponent<Collider2D>());

        // A shell flying at the tank meets the field and turns back, as the player's.
        var shell = ProjectileManager.Spawn<GameObject>(BulletType.EnemyDefault, player.transform.position + Vector3.right * 3, Quaternion.identity);
        shell.GetComponent<Rigidbody2D>().velocity = new Vector2(-10, 0);
        EngineHost.Send(shell, "OnTriggerEnter2D", player.forceFieldParentObject.GetComponentInChildren<Collider2D>());
        // The reflected shell now moves right and is moved to the PLAYER_BULLET layer.
        Assert.True(shell.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.Equal(LayerMask.NameToLayer("PLAYER_BULLET"), shell.layer);

        hit();
        // The field takes the first hit and goes with the second.
        Assert.True(player.ForceField);
        hit();
        Assert.False(player.ForceField);
        Assert.Equal(new[] { Type.MUSHROOM }, PowerUps.activePowerUps);
        // The third hit ends MUSHROOM instead of costing HP; only the fourth takes 1 HP.
        hit();
        Assert.Empty(PowerUps.activePowerUps);
        Assert.Equal(Vector3.one, player.transform.localScale);
        Assert.Equal(hp, player.HP);
        hit();
        Assert.Equal(hp - 1, player.HP);
    }

    [Fact]
    public void TheHudsDistanceWheelsEachShowTheirDigitOfTheDistance()
    {
        Landed();
        Game.Player.transform.position += new Vector3(480, 0, 0);
        Program.Run(0.5f);

        var wheels = Screen<HUDScreen>().distanceCounter.rawImages.Select(w => w.uvRect.y).ToArray();
        // shown is the distance the wheels display; it must lie within 1 below the real distance.
        int shown = (int)(wheels[0] * 10);
        Assert.InRange(PlayerData.currentFloatDistance - wheels[0] * 10, 0f, 1f);
        // Adding 0.001 keeps float error such as 47.9999 from truncating to the wrong digit; for
        // example, with shown at 487, the second wheel's y is about 4.87, giving 48 % 10 = 8, the
        // tens digit.
        Assert.Equal(new[] { shown % 10, shown / 10 % 10, shown / 100 % 10, 0, 0 }, wheels.Select(y => (int)(y * 10 + 0.001f) % 10));
        Assert.True(shown > 400);
    }

    [Fact]
    public void TheRiderChosenInCustomizationSitsWeldedOnTheTankAndItsPointerTurnsWithTheBarrel()
    {
        // The rider is owned by setting the count directly, and is then selected through the
        // customization screen as a player would.
        PlayerData.Instance.UnlockedRiders[TankRider.Type.PANDA] = 1;
        var customization = Screen<CustomizationScreen>();
        customization.Show();
        Program.Run(0.5f);
        customization.PreviewTankRider(TankRider.Type.PANDA);
        customization.SelectTankRider();
        customization.Hide();
        Program.Run(0.5f);

        var tank = Landed();
        var rider = Assert.Single(tank.GetComponentsInChildren<TankRider>());
        Assert.Equal(TankRider.Type.PANDA, rider.riderType);
        // The rider is held on by a FixedJoint2D connected to the tank's riderParentRigidbody.
        Assert.Same(tank.riderParentRigidbody, rider.GetComponent<FixedJoint2D>().connectedBody);
        // A drag on the right side turns the barrel, and the rider's pointer must match its
        // rotation exactly.
        Program.Touch(new Vector2(1500, 300), new Vector2(1500, 500));
        Assert.NotEqual(Quaternion.identity, tank.barrels[0].transform.localRotation);
        Assert.Equal(tank.barrels[0].transform.localRotation, rider.targetPointerObject.localRotation);
        Assert.Empty(EngineHost.Errors);
    }
}
