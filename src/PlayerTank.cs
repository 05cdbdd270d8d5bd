/*
 * Drives the player's tank: it turns left and right touch input into jumps, smashes, dashes,
 * barrel aiming and shots, moves the body through wheel-joint motors, and turns power-up flags set
 * from outside into effects, projectiles and laser beams. Awake runs once to build five barrels
 * (the inspector barrel plus four clones), the per-barrel lists and the hidden effects. Update
 * then handles timers, shield visuals, the trajectory preview, dash targeting, distance records
 * and the laser, while FixedUpdate handles ground distance, overheat, held jumps, motor speed and
 * rotation limits. Input handlers mostly set fields such as isPressedLeft, startJumpTime and
 * barrelMove, which those loops read. Collision callbacks from this object and its children go to
 * Collision, which decides whether the enemy, the tank or both take damage, and death passes
 * through Die, which can first offer a continue with a timed invincibility window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds on DestroyableObject: HP and the base TakeDamage(float) come from there, and Die and
/// TakeDamage are overridden near the end of this class to add shields, mushroom absorption and the
/// continue screen.
/// </summary>
public class PlayerTank : DestroyableObject {

    #region Public Variables

    /// <summary>
    /// Seconds of invincibility that Die grants when it shows the continue screen.
    /// UpdateBonusShields shows the effect only once 0.1 s of it has run out.
    /// </summary>
    public float InvincibilityDuration = 3;

    /// <summary>
    /// A wheel-joint motor speed, not a linear velocity. FixedUpdate raises currentSpeed toward it
    /// by acceleration each physics step, so going from 0 to 1000 with acceleration 20 takes 50
    /// steps. Kill sets it to 0.
    /// </summary>
    [Header("Movement")] public float targetSpeed = 1000f;
    public float acceleration = 20f;
    /// <summary>
    /// Floor for horizontal velocity, enforced every physics step except while a dash is steering
    /// the tank.
    /// </summary>
    public float minimumSpeed = 7f;
    public float maxYPosition = 18f;

    /// <summary>
    /// Limits in degrees for the barrel angle. Aim and SetBarrelNumber apply the maximum to the
    /// topmost active barrel, so the lowest barrel's room shrinks as barrels are added.
    /// </summary>
    public float maxBarrelAngle = 90;
    public float minBarrelAngle = -5;
    /// <summary>
    /// Degrees per unit of viewport height that the aim finger moves. A drag of 0.05 of the screen
    /// height turns the barrels by 20 degrees.
    /// </summary>
    public float barrelMoveSpeed = 400f;
    /// <summary>
    /// Time of the last bullet volley. Starting at -1 means that at Time.time 0 the overheat
    /// formula gives 1 - 1/shootDelay, which is 0.5 with the default delay.
    /// </summary>
    private float lastShootTime = -1f;
    /// <summary>
    /// Angle in degrees between neighbouring barrels. SetBarrelNumber overwrites it with 20 for
    /// four or more barrels and 35 otherwise.
    /// </summary>
    private float barrelOffset = 30;

    /// <summary>
    /// Seconds for overheat to fall from 1 back to 0 after a shot. Barrels can fire again once it
    /// reaches 0.5, which is half this delay without rapid fire.
    /// </summary>
    public float shootDelay = 2f;

    /// <summary>
    /// Jumps allowed before landing resets jumpCount. A value above 1 enables the air-jump branch
    /// of ApplyJump and lets the first jump start while already airborne.
    /// </summary>
    [Header("Jump")] public int maxJumpCount = 1;
    /// <summary>
    /// Upward velocity forced on every physics step while the jump is held inside the maxJumpTime
    /// window, which gives jumps of variable height.
    /// </summary>
    public float jumpSpeed = 9;

    /// <summary>
    /// Set by jumps, bounces, smash input and (at normal scale) by being more than 1.5 units above
    /// ground. It is cleared only by a landing in OnCollisionEnter2D.
    /// </summary>
    [HideInInspector] public bool isInTheAir = true;

    /// <summary>
    /// Distance above ground at which FixedUpdate pops a balloon or ends the balloons power-up.
    /// </summary>
    private float maxBalloonHeight = 20;
    /// <summary>
    /// Balloon pops absorbed before the power-up is switched off. This class only ever decrements
    /// it.
    /// </summary>
    private int balloonHp = 1;

    /// <summary>
    /// Seconds after startJumpTime during which holding the left side keeps pushing the tank
    /// upward.
    /// </summary>
    private float maxJumpTime = 0.4f;

    /// <summary>
    /// Radius of the circle searched for dash targets around the tank.
    /// </summary>
    [Header("Dash")] public float proximityRange = 22f;
    public float dashSpeed = 60f;
    public float dashCooldown = 1f;
    /// <summary>
    /// Seconds the tank hangs still with gravity off before it starts moving toward the dash
    /// target.
    /// </summary>
    public float dashChargeTime = 0.2f;
    private bool canDash = true;

    /// <summary>
    /// Side length, in world units, of the square tap area centred on the dash target that triggers
    /// a dash.
    /// </summary>
    private float dashTouchSize = 5f;

    /// <summary>
    /// Throttles the dash-target search. The counter counts 3, 2, 1, 0 and searches on 0, so the
    /// overlap query runs on every fourth Update while a dash is available.
    /// </summary>
    private int closestEnemyCheckWait = 3;
    private int framesTillClosestEnemyCheck = 3;

    /// <summary>
    /// Enemy type that last hurt or touched the tank. Kill records it in the statistics. COUNT is
    /// the starting value.
    /// </summary>
    [HideInInspector] public EnemyManager.EnemyType nemesis = EnemyManager.EnemyType.COUNT;

    /// <summary>
    /// Trajectory preview settings. PredictTrajectory resets them on every call before the
    /// power-ups adjust them.
    /// </summary>
    private float trajectorySpeed = 700f;
    private float trajectoryGravityScale = 1f;
    /// <summary>
    /// Starts at -1, a value the clamped overheat can never equal, so the first FixedUpdate always
    /// pushes overheat to every barrel.
    /// </summary>
    private float previousOverHeatValue = -1f;


    /// <summary>
    /// Size multiplier for the tank. It is 1 normally, and any value above 1 turns on the big-tank
    /// rules in collisions, landing and damage.
    /// </summary>
    private float _mushroomScale = 1f;

    #endregion

    #region Private Variables

    /// <summary>
    /// Hides Component.transform with a field cached in Awake, so every transform use in this class
    /// reads this field.
    /// </summary>
    new protected Transform transform;
    private Rigidbody2D tankRigidbody;

    /// <summary>
    /// Parent for the shield, dash, balloon and invincibility effects, so they move with the tank.
    /// </summary>
    [Header("Rider")] public Transform fxCenter;
    /// <summary>
    /// Body the rider is spawned under and pinned to by ChangeRider's FixedJoint2D.
    /// </summary>
    public Rigidbody2D riderParentRigidbody;
    private TankRider tankRider;

    private List<PlayerWheel> wheelObjects; 
    
    /// <summary>
    /// Only hinge joints tagged "Wheel". FixedUpdate reads the motor from the first entry, so at
    /// least one such joint must exist.
    /// </summary>
    private List<HingeJoint2D> wheelJoints;
    private float currentSpeed;

    /// <summary>
    /// Template barrel. Awake clones it four times, so barrels always holds five entries, of which
    /// only the first numberOfBarrels are active.
    /// </summary>
    [Header("Barrels")] public Barrel barrelObject;
    [HideInInspector] public List<Barrel> barrels;
    /// <summary>
    /// Angle of barrel 0. Barrel i sits at this angle plus barrelOffset times i.
    /// </summary>
    private float currentBarrelAngle;
    /// <summary>
    /// Viewport position of the aim finger at the last Aim or press. Aim uses the difference from
    /// it, so aiming is relative to the drag and not to where the finger rests.
    /// </summary>
    private Vector2 barrelMove;
    private int numberOfBarrels;
    /// <summary>
    /// Subtracted from the overheat value in FixedUpdate, so larger values let barrels fire sooner.
    /// Any value above 0 also switches FireBullet to the rapid-fire bullet types and sound.
    /// </summary>
    [HideInInspector] public float rapidFire;
    /// <summary>
    /// Per-barrel values that FireBullet raises on each rapid-fire shot at upgrade level 0. Barrel
    /// i adds 0.2 + 0.05·i, so barrel 2 adds 0.3.
    /// </summary>
    [HideInInspector] public List<float> rapidAlfa;
    [HideInInspector] public List<bool> rapidPenality;
    [HideInInspector] public bool activeDropBomb;
    [HideInInspector] public bool activeBigBullet;
    /// <summary>
    /// True while the aim finger is down. Update draws the trajectory preview only while it is set.
    /// </summary>
    private bool displayingTrajectory = false;
    /// <summary>
    /// Allows one bomb per stretch of air time. An air jump or a landing clears it.
    /// </summary>
    private bool dropedBomb = false;
    private PlayerTankBullet bullet;

    /// <summary>
    /// Time of the last mass-effect volley, used to rate-limit those volleys in FireBullet.
    /// </summary>
    private float meGunTime = 0f;
    private bool _activeMassEffectGun;
    /// <summary>
    /// Seconds the fire side has been held while the mass-effect gun is on. Update resets it when
    /// the finger lifts, after OnInputUp has used it.
    /// </summary>
    [HideInInspector] public float massEffectChargeTime;

    public Transform jumpFxSource;
    public Transform caterpillar, doubleJumpCaterpillar;
    public ParticleSystem doubleJumpFx;
    /// <summary>
    /// Shortest of three downward ground rays, refreshed each physics step. Jump, bomb, smash and
    /// balloon rules compare against it.
    /// </summary>
    [HideInInspector] public float distanceFromGround;

    [HideInInspector] public bool activeSmash;
    [HideInInspector] public bool activeBaloons;
    /// <summary>
    /// Jumps used since the last landing. An air jump adds 1, and a first jump started while
    /// already airborne adds 2.
    /// </summary>
    [HideInInspector] public int jumpCount = 0;
    /// <summary>
    /// Press time of the left side that gates the held-jump window. OnInputDown refreshes it only
    /// if at least 0.05 s have passed since the previous value.
    /// </summary>
    private float startJumpTime;
    private float lastJumpTime;
    /// <summary>
    /// Time of the last bounce off an enemy. It suppresses the held-jump push for 0.1 s so the
    /// bounce velocity is not overwritten.
    /// </summary>
    private float lastBounceJump;
    private bool slowFall;
    /// <summary>
    /// Set by any jump in the current left press. OnInputFlick ignores flicks while it is true, and
    /// releasing the left side clears it.
    /// </summary>
    private bool jumped;

    private ParticleSystem balloonsFxObject;
    private Balloons balloons;

    /// <summary>
    /// usedSmash marks a smash in progress: it makes the tank immune to damage and kills enemies on
    /// contact. usedSmashUp blocks a second smash until landing.
    /// </summary>
    [HideInInspector] public bool usedSmash;
    [HideInInspector] public bool usedSmashUp;
    private GameObject smashFx;
    /// <summary>
    /// Time of the last smash landing. TakeDamage ignores hits for 0.1 s after it, and Update ends
    /// the aftershock 3 s after it. Jumps set it 4 s into the past so neither window is open.
    /// </summary>
    private float afterShockTime;
    private bool activeAfterShock;

    public Vector3 dashTargetFxOffset;
    private ParticleSystem dashEffectParticles;
    [HideInInspector] public bool isDashing;
    /// <summary>
    /// Time the last dash started. UpdateDash allows a new dash once dashCooldown has passed since
    /// this.
    /// </summary>
    private float lastDashTime = 0f;
    /// <summary>
    /// Set when a dash is being wound down. While both isDashing and dashStopped are true,
    /// FixedUpdate enforces minimumSpeed again.
    /// </summary>
    private bool dashStopped;
    /// <summary>
    /// Marker placed on the current dash target. dashActiveObject is the indicator shown while a
    /// dash is available.
    /// </summary>
    private GameObject dashTargetObject;
    private GameObject dashActiveObject;
    /// <summary>
    /// Gravity scale captured in Awake. Dash sets gravity to 0, and DisableDash restores this
    /// value.
    /// </summary>
    private float defaultGravityScale;

    private Enemy closestEnemy;

    [Header("Force Field")] public GameObject forceFieldParentObject;
    private ParticleSystem forceFieldParticles;
    private bool forceField = false;
    /// <summary>
    /// Hits the force field absorbs. TakeDamage decrements it and turns the power-up off when it
    /// reaches zero or below.
    /// </summary>
    [HideInInspector] public float shieldLife;

    [HideInInspector] public bool activeLaser;
    private Vector3 laserBasePoint;
    private bool reflectedLaser;
    private float laserAngle;
    /// <summary>
    /// Two spark systems per barrel, added in barrel order, so entries i*2 and i*2+1 belong to
    /// barrel i. UpdateLaser relies on this layout.
    /// </summary>
    private List<ParticleSystem> laserEffects;
    /// <summary>
    /// For each barrel, a list of beam segments kept across frames. It grows when a reflection
    /// needs a new segment, and extra segments are stopped rather than destroyed.
    /// </summary>
    private List<List<LaserPart>> laserParts;
    private float laserTime;
    private Vector3 laserAngleVector;
    private Vector3 laserReflectionPoint;

    /// <summary>
    /// Last trigger collider handled. OnTriggerEnter2D skips repeat entries from the same collider,
    /// so one contact hurts only once.
    /// </summary>
    [HideInInspector] public Collider2D lastCollider;

    /// <summary>
    /// Set by Kill. Afterwards Die does nothing, so the death sequence runs once.
    /// </summary>
    private bool destroyed = false;
    private RaycastHit2D hit;
    private RaycastHit2D groundHit;

    private HUDScreen hudScreen;
    private AudioSource engineAudioSource;

    /// <summary>
    /// While true, Update pauses the engine sound and FixedUpdate holds velocity at zero.
    /// DisableFunctions also makes the body kinematic.
    /// </summary>
    private bool functionsDisabled = false;

    /// <summary>
    /// True from Awake until the first landing on ground not tagged StartingPlatform. All four
    /// input handlers ignore input while it is set.
    /// </summary>
    [HideInInspector] public bool entrance;
    protected bool isPressedLeft;
    protected bool isPressedRight;

    #endregion

    /// <summary>
    /// Writes go through SetForceField, which also shows or hides the field and plays the break
    /// effect when it is switched off.
    /// </summary>
    public bool ForceField {
        get => forceField;
        set => SetForceField(value);
    }

    public float MushroomScale {
        get => _mushroomScale;
        set => SetMushroomScale(value);
    }

    /// <summary>
    /// Writes go through SetBarrelNumber, which clamps the count to the five barrels and re-spreads
    /// their angles.
    /// </summary>
    public int NumberOfBarrels {
        get => numberOfBarrels;
        set => SetBarrelNumber(value);
    }

    public bool GunBlade {
        set => SetGunBlade(value);
    }

    /// <summary>
    /// While the laser is active, barrels are not told about the change. EnableLaser restores the
    /// right weapon visuals when the laser ends.
    /// </summary>
    public bool ActiveMassEffectGun {
        get => _activeMassEffectGun;
        set {
            _activeMassEffectGun = value;
            for (int i = 0; i < barrels.Count; i++) {
                if (activeLaser) continue;
                barrels[i].SetMassEffect(value);
            }
        }
    }

    protected void Awake() {
        tankRigidbody = GetComponent<Rigidbody2D>();

        transform = gameObject.transform;
        // Start x of the tank. Update subtracts it to compute the distance travelled this run.
        PlayerData.startDistance = transform.position.x;

        // Forwards collision and trigger events from every child part to this object's handlers,
        // so a hit on any part of the tank counts.
        CollisionInfo[] collisionInfos = GetComponentsInChildren<CollisionInfo>();
        for (int i = 0; i < collisionInfos.Length; i++) {
            collisionInfos[i].onCollisionEnter2D += OnCollisionEnter2D;
            collisionInfos[i].onTriggerEnter2D += OnTriggerEnter2D;
        }

        HingeJoint2D[] hingeJoints = GetComponentsInChildren<HingeJoint2D>();

        wheelJoints = new List<HingeJoint2D>();
        for (int i = 0; i < hingeJoints.Length; i++) {
            if (hingeJoints[i].tag.Equals("Wheel"))
                wheelJoints.Add(hingeJoints[i]);
        }

        // Clones the inspector barrel four times under the same parent and local position, making
        // five barrels. Each clone loads a heat material numbered 1 to 4, while barrel 0 keeps its
        // own.
        barrels = new List<Barrel>() {barrelObject};
        for (int i = 0; i < 4; i++) {
            Barrel barrel = Instantiate(barrels[0]);
            barrel.transform.parent = barrels[0].transform.parent;
            barrel.transform.localPosition = barrels[0].transform.localPosition;
            barrels.Add(barrel);

            barrel.basicWeapon_HeatRenderer.material = Resources.Load<Material>("Materials/smdt_tank_cannon_heat_" + (i + 1));
        }

        // Moves the centre of mass down and slightly back from the collider-derived point, which
        // makes the body less likely to tip over.
        tankRigidbody.centerOfMass += new Vector2(-0.1f, -.7f);

        laserEffects = new List<ParticleSystem>();
        laserParts = new List<List<LaserPart>>();
        rapidAlfa = new List<float>();
        rapidPenality = new List<bool>();

        // One entry per barrel in each list, so indices line up with barrels everywhere else.
        for (int i = 0; i < barrels.Count; i++) {
            laserParts.Add(new List<LaserPart>());
            rapidAlfa.Add(0);
            rapidPenality.Add(false);
        }

        // This must run after the per-barrel lists exist. numberOfBarrels is still 0, so the
        // setter goes ahead, hides the four clones and sets barrelOffset to 35.
        NumberOfBarrels = 1;

        GameObject forceFieldFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.ForceFieldObject, forceFieldParentObject.transform, false);
        forceFieldParticles = forceFieldFx.GetComponentInChildren<ParticleSystem>();
        forceFieldParentObject.SetActive(false);

        // Saved here before any dash can zero gravity.
        defaultGravityScale = tankRigidbody.gravityScale;

        for (int i = 0; i < barrels.Count; i++) {
            barrels[i].trajectoryLine = Instantiate(PersistentSingleton<ResourcesManager>.Instance.TrajectoryLine, transform);
        }

        wheelObjects = GetComponentsInChildren<PlayerWheel>().ToList();
        foreach (var wheelObject in wheelObjects)
        {
            wheelObject.InitializeFx();
        }

        GameObject doubleJumpFxObject = Instantiate(PersistentSingleton<EffectsManager>.Instance.DoubleJumpGlowFx, doubleJumpCaterpillar, false);
        doubleJumpFx = doubleJumpFxObject.GetComponent<ParticleSystem>();
        // Points each glow particle shape at the caterpillar's skinned mesh, so particles are
        // emitted from the tread's surface.
        foreach (ParticleSystem ps in doubleJumpFx.transform.GetComponentsInChildren<ParticleSystem>()) {
            ParticleSystem.ShapeModule sm = ps.shape;
            sm.skinnedMeshRenderer = doubleJumpCaterpillar.GetComponent<SkinnedMeshRenderer>();
        }


        GameObject balloonsFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.BalloonsUseFx, fxCenter, false);
        balloonsFxObject = balloonsFx.GetComponent<ParticleSystem>();
        balloons = GetComponentInChildren<Balloons>();


        // The invincibility and bonus-shield effects are created hidden, and their break particles
        // are stopped. UpdateBonusShields switches them on and off.
        invincibilityEffect = Instantiate(PersistentSingleton<EffectsManager>.Instance.PlayerInvincibilityFx, fxCenter, false);
        invincibilityParticles = invincibilityEffect.GetComponent<ParticleSystem>();
        invincibilityEffect.SetActive(false);

        GameObject invincibilityBreakFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.PlayerInvincibilityBreakFx, fxCenter, false);
        invincibilityBreakParticles = invincibilityBreakFx.GetComponent<ParticleSystem>();
        invincibilityBreakParticles.Stop();


        bonusShieldEffect = Instantiate(PersistentSingleton<EffectsManager>.Instance.BonusShieldFx, fxCenter, false);
        bonusShieldParticles = bonusShieldEffect.GetComponent<ParticleSystem>();
        bonusShieldEffect.SetActive(false);

        GameObject bonusShieldBreakFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.BonusShieldBreakFx, fxCenter, false);
        bonusShieldBreakParticles = bonusShieldBreakFx.GetComponent<ParticleSystem>();
        bonusShieldBreakParticles.Stop();



        engineAudioSource = AudioManager.AttachEngineSound(transform, "tank_engine");
        hudScreen = ScreenManager.GetScreen<HUDScreen>();

        // Spawns the rider chosen in the saved player data.
        ChangeRider(PlayerData.TankRiderType);

        // Starts the entrance sequence: input is ignored and the camera stays in Entrance mode
        // until the first real landing.
        entrance = true;
        CameraScript.ChangeMode(CameraScript.CameraMode.Entrance);
    }


    protected void Update() {
        // While disabled, only the engine sound is touched, and every timer, effect and distance
        // update is skipped.
        if (functionsDisabled) {
            engineAudioSource.Pause();
            return;
        }

        // Without the booster, any extra HP is trimmed back to 1 every frame, so the bonus shield
        // (HP above 1) can only last while the booster is active.
        if (!PersistentSingleton<GameManager>.Instance.IsBoosterActive) {
            if (HP > 1 && !GlobalSettings.DebugImmortal) {
                HP = 1;
            }
        }

        if (invincibilityTimer > 0) {
            invincibilityTimer -= Time.deltaTime;
        }

        UpdateBonusShields();

        // Rotation is frozen in the air and freed on the ground so the tank can follow slopes. The
        // double-jump glow plays while the power-up is active and, in the air, only while an air
        // jump remains.
        if (isInTheAir) {
            tankRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
            if (((jumpCount < maxJumpCount) && Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.DOUBLE_JUMP))) {
                EnableDoubleJumpFX(true, true);
            } else {
                EnableDoubleJumpFX(false, true);
            }
        } else {
            tankRigidbody.constraints = RigidbodyConstraints2D.None;
            if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.DOUBLE_JUMP)) {
                EnableDoubleJumpFX(true, true);
            }
        }

        // Charge grows only while the fire side is held. The value goes to all five barrels,
        // including hidden ones.
        if (ActiveMassEffectGun) {
            if (isPressedRight) {
                massEffectChargeTime += Time.deltaTime;
            }

            foreach (Barrel barrel in barrels) {
                barrel.ChargeMassEffect(massEffectChargeTime);
            }
        }


        if (!isPressedRight || !ActiveMassEffectGun) {
            massEffectChargeTime = 0;
        }

        // The preview is hidden when the player is not aiming or the laser power-up is active.
        // Otherwise PredictTrajectory redraws the lines every frame.
        if (!displayingTrajectory || Singleton<PowerUpsManager>.Instance.activePowerUps.Any(s => s == PowerUpData.PowerUpType.LASER)) {
            for (int i = 0; i < barrels.Count; i++) {
                barrels[i].trajectoryLine.enabled = false;
            }
        } else {
            PredictTrajectory();
        }

        // Current Distance
        UpdateDash();
        // Distance counts from the checkpoint the run started at. With a start x of 10, a current
        // x of 135.7 and a checkpoint of 500, currentFloatDistance is 625.7, currentDistance is
        // 625 and the travelled distance is 125.
        if (HP > 0 && PersistentSingleton<GameManager>.Instance.state.Equals(GameManager.GameState.GAME)) {
            PlayerData.currentFloatDistance = (transform.position.x - PlayerData.startDistance) + PlayerData.startCheckpointPosition;
            PlayerData.currentDistance = (int) PlayerData.currentFloatDistance;
            PlayerData.currentTraveledDistance = (int) (transform.position.x - PlayerData.startDistance);
        }

        //update top distance for current level;
        if (PlayerData.currentDistance >= PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]) {
            PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel] = PlayerData.currentDistance;
            Singleton<Statistics>.Instance.newRecord = true;
        }

        if (PlayerData.currentDistance >= PersistentSingleton<PlayerData>.Instance.TodaysBest) {
            PersistentSingleton<PlayerData>.Instance.TodaysBest = PlayerData.currentDistance;
        }

        // Ends the aftershock 3 s after a smash landing: its particles stop looping, the shake
        // stops, and afterShockTime moves 4 s into the past so this block and the 0.1 s damage
        // window stay shut.
        if (Time.time - afterShockTime >= 3f && activeAfterShock && smashFx != null) {
            foreach (ParticleSystem ps in smashFx.GetComponentsInChildren<ParticleSystem>()) {
                ps.loop = false;
            }

            activeAfterShock = false;
            afterShockTime = Time.time - 4f;
            CameraScript.StopShake();
        }

        if (activeLaser) {
            UpdateLaser();
        }

        if ((engineAudioSource != null) && !functionsDisabled) {
            if (!engineAudioSource.isPlaying) {
                engineAudioSource.UnPause();
            }

            // Engine pitch follows the motor speed: 1000 gives about 1.11. The big tank uses a
            // fixed 0.8. In the air, up to 0.1 more is eased in over the first second after
            // startJumpTime.
            if (MushroomScale > 1.0f) {
                engineAudioSource.pitch = 0.8f;
            } else {
                engineAudioSource.pitch = currentSpeed / 900.0f;
            }

            if (isInTheAir) {
                engineAudioSource.pitch += Mathf.SmoothStep(0f, 0.1f, Time.time - startJumpTime);
            }
        }
    }

    void FixedUpdate() {
        if (functionsDisabled) {
            // Holds the body still while functions are disabled. DisableFunctions also makes it
            // kinematic.
            tankRigidbody.velocity = Vector2.zero;
            return;
        }

        // Only at normal scale does being 1.5 units above ground count as airborne, for example
        // after driving off a ledge. A big tank becomes airborne only through jumps and bounces.
        if (distanceFromGround > 1.5f && MushroomScale <= 1 ) {
            isInTheAir = true;
        }

        // Overheat is 1 right after a shot and falls linearly to 0 over shootDelay, minus
        // rapidFire. With shootDelay 2 and no rapid fire, it is 0.75 after 0.5 s, which is still
        // blocked, and 0.5 after 1 s, which may fire.
        overHeatValue = Mathf.Clamp01(1 - Mathf.Abs(Time.time - lastShootTime) / shootDelay - rapidFire);
        // Barrels are updated only when the value changes, since it is unchanged once clamped at
        // 0.
        if (previousOverHeatValue != overHeatValue) {
            for (int i = 0; i < barrels.Count; i++) {
                barrels[i].OverheatValue = overHeatValue;
            }

            previousOverHeatValue = overHeatValue;
        }

        // checks distance from terrain on each raycast
        float rayDistance = float.MaxValue;
        float hitDistance = 0;
        // Casts three 20-unit rays straight down onto the GROUND layer, from one unit behind the
        // tank's centre, from the centre and from one unit ahead, and keeps the shortest distance.
        var origin = new Vector2(transform.position.x - 1, transform.position.y);
        int layerMask = 1 << LayerMask.NameToLayer("GROUND");

        for (int i = 0; i < 3; i++) {
            hit = Physics2D.Raycast(origin, -Vector2.up, 20, layerMask);
            hitDistance = Vector2.Distance(origin, hit.point);
            if (rayDistance > hitDistance) {
                rayDistance = hitDistance;
            }

            origin.x += 1f;
        }

        distanceFromGround = rayDistance;
        // During a smash within twice the tank's scale of the ground, the fall speed is capped at
        // 20 units per second downward.
        if (distanceFromGround < 2 * MushroomScale && usedSmash) {
            tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x, Mathf.Max(tankRigidbody.velocity.y, -20f));
        }

        // Above the balloon ceiling, a level-0 balloon or one with no pops left ends the power-up.
        // Otherwise one balloon pops, the tank drops 1.5 units and its vertical speed is zeroed.
        if (activeBaloons && distanceFromGround > maxBalloonHeight) {
            if ((PlayerData.powerUpsData[PowerUpData.PowerUpType.BALLOONS].UnlockedLevel == 0) || (balloonHp <= 0)) {
                StartCoroutine(Singleton<PowerUpsManager>.Instance.DisablePowerUp(PowerUpData.PowerUpType.BALLOONS, 0f));
            } else {
                balloons.Pop();
                balloonHp--;
                transform.position -= new Vector3(0, 1.5f);
                tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x, 0f);
            }
        }

        balloons.enabled = activeBaloons;

        // The held jump. While the left side is held within maxJumpTime of startJumpTime, and not
        // within 0.1 s of a bounce, vertical speed is set to jumpSpeed and 0.5 is added to
        // horizontal speed each step.
        if (!activeBaloons && isPressedLeft && Time.time - startJumpTime < maxJumpTime && Time.time - lastBounceJump > 0.1f) {
            tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x + 0.5f, jumpSpeed);
        }

        if (slowFall) {
            if (tankRigidbody.velocity.y < 0f) {
                tankRigidbody.velocity += new Vector2(0f, 0.5f);
            }
        }

        // Ramps toward the target without overshooting. Above the target, speed decays by 5% per
        // step: 1200 becomes 1140, then 1083.
        if (currentSpeed < targetSpeed) {
            if (currentSpeed + acceleration > targetSpeed) {
                currentSpeed = targetSpeed;
            } else {
                currentSpeed += acceleration;
            }
        } else if (currentSpeed > targetSpeed) {
            currentSpeed *= 0.95f;
        }

        // JointMotor2D is a struct, so the copy is edited and then assigned back to every wheel
        // joint for the change to take effect.
        JointMotor2D motor = wheelJoints[0].motor;
        motor.motorSpeed = currentSpeed;
        
        foreach (var wheelJoint in wheelJoints) {
            wheelJoint.motor = motor;
        }

        // The minimum speed is not applied while a dash is live, so the dash heading is not bent
        // forward.
        if (!isDashing || (isDashing && dashStopped)) {
            tankRigidbody.velocity = new Vector2(Mathf.Max(tankRigidbody.velocity.x, minimumSpeed), tankRigidbody.velocity.y);
        }

        // Limits spin to 6 degrees per second either way, and in the air keeps the body between
        // -30 and 60 degrees.
        tankRigidbody.angularVelocity = Mathf.Clamp(tankRigidbody.angularVelocity, -6, 6);

        if (isInTheAir) {
            tankRigidbody.rotation = Mathf.Clamp(tankRigidbody.rotation, -30, 60 * 1);
        }
    }

    /// <summary>
    /// Each effect is edge-triggered: it plays when its condition turns true and stops with a break
    /// burst when it turns false. Invincibility becomes visible only once its timer has dropped 0.1
    /// s below InvincibilityDuration. The bonus shield shows whenever HP is above 1.
    /// </summary>
    private void UpdateBonusShields() {
        bool wasActive;
        
        wasActive = invincibilityEffectActive;
        invincibilityEffectActive = invincibilityTimer > 0f && InvincibilityDuration - invincibilityTimer > 0.1f;
        if (invincibilityEffectActive) {
            if (invincibilityBreakParticles != null && !wasActive) {
                invincibilityParticles.Play();
                invincibilityEffect.SetActive(true);
            }    
        } else {
            if (invincibilityBreakParticles != null && wasActive) {
                invincibilityParticles.Stop();
                invincibilityBreakParticles.Play();
            }    
        }
        
        wasActive = bonusShieldEffectActive;
        bonusShieldEffectActive = HP > 1;
        if (bonusShieldEffectActive) {
            if (bonusShieldBreakParticles != null && !wasActive) {
                bonusShieldParticles.Play();
                bonusShieldEffect.SetActive(true);
            }    
        } else {
            if (bonusShieldBreakParticles != null && wasActive) {
                bonusShieldParticles.Stop();
                bonusShieldBreakParticles.Play();
            }    
        }
    }

    /// <summary>
    /// Does nothing if the state is unchanged. It may run before Awake, so it fetches the rigidbody
    /// itself if needed. A kinematic body ignores forces while disabled.
    /// </summary>
    public void DisableFunctions(bool state) {
        if (functionsDisabled == state) {
            return;
        }

        functionsDisabled = state;
        
        if (tankRigidbody == null) {
            tankRigidbody = GetComponent<Rigidbody2D>();
        }
        
        tankRigidbody.isKinematic = state;
    }



    /// <summary>
    /// Uses the first rider prefab of the requested type. If none matches, the current rider stays.
    /// The new rider is parented to riderParentRigidbody and pinned to it with a FixedJoint2D so it
    /// moves with the tank.
    /// </summary>
    public void ChangeRider(TankRider.Type riderType) {
        if (PersistentSingleton<ResourcesManager>.Instance.tankRiders != null) {
            TankRider tankRiderObject = PersistentSingleton<ResourcesManager>.Instance.tankRiders.FirstOrDefault(s => s.riderType == riderType);

            if (tankRiderObject != null) {
                if (tankRider != null) {
                    Destroy(tankRider.gameObject);
                }

                tankRider = Instantiate(tankRiderObject, riderParentRigidbody.position, riderParentRigidbody.transform.rotation, riderParentRigidbody.transform);
                var fixedJoint = tankRider.mainRigidbody.gameObject.AddComponent<FixedJoint2D>();
                fixedJoint.connectedBody = riderParentRigidbody.GetComponent<Rigidbody2D>();
            }
        }
    }

    /// <summary>
    /// Aim barrels into given position
    /// </summary>
    /// <param name="position">A position indicating a direction</param>
    public void Aim(Vector2 position) {
        // Leaves room for the spread: with 3 barrels 35 degrees apart, barrel 0 may reach at most
        // 90 - 70 = 20 degrees.
        float maxAngle = maxBarrelAngle - (barrelOffset * (NumberOfBarrels - 1));

        // Turns by the finger's vertical movement since the last call. Moving up by 0.05 of the
        // viewport adds 20 degrees with the default speed.
        currentBarrelAngle -= (barrelMove.y - Camera.main.ScreenToViewportPoint(position).y) * barrelMoveSpeed;

        if (currentBarrelAngle < minBarrelAngle) {
            currentBarrelAngle = minBarrelAngle;
        }

        // The maximum is checked last, so if the spread ever pushed maxAngle below minBarrelAngle,
        // the maximum would win.
        if (currentBarrelAngle > maxAngle) {
            currentBarrelAngle = maxAngle;
        }

        for (int i = 0; i < barrels.Count; i++) {
            barrels[i].transform.localRotation = Quaternion.Euler(0, 0, currentBarrelAngle + barrelOffset * i);
        }
        
        if (tankRider != null && tankRider.targetPointerObject != null) {
            // The rider's pointer copies the middle active barrel: index 0 for one barrel, 1 for
            // two or three, and 2 for five.
            tankRider.targetPointerObject.localRotation = barrels[numberOfBarrels / 2].transform.localRotation;
        }

        // Stored so the next Aim call measures movement from here.
        barrelMove = Camera.main.ScreenToViewportPoint(position);

        displayingTrajectory = true;
    }

    /// <summary>
    /// Fires bullet if its possible
    /// </summary>
    public void FireBullet() {
        var bulletType = BulletType.Default;
        // The shake runs on every call, even when no barrel is cool enough to fire.
        CameraScript.Shake(0.001f, 0.01f);
        for (int i = 0; i < NumberOfBarrels; i++) {
            // Each active barrel fires only while its overheat is at most 0.5. The value was
            // pushed in FixedUpdate, so updating lastShootTime partway through the loop does not
            // stop the remaining barrels from firing in the same call.
            if (((rapidFire > 0) && !rapidPenality[i] && (barrels[i].OverheatValue <= 0.5f)) || (barrels[i].OverheatValue <= 0.5f)) {
                if (!activeLaser && !ActiveMassEffectGun) {
                    if (rapidFire > 0) {
                        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET)) {
                            bulletType = BulletType.BigRapidFire;
                        } else {
                            bulletType = BulletType.RapidFire;
                        }
                    } else {
                        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET)) {
                            if (PlayerData.powerUpsData[PowerUpData.PowerUpType.BIG_BULLET].UnlockedLevel >= 1) {
                                bulletType = BulletType.BigBullet2;
                            } else {
                                bulletType = BulletType.BigBullet;
                            }
                        } else {
                            bulletType = BulletType.Default;
                        }
                    }

                    bullet = ProjectileManager.Spawn<PlayerTankBullet>(bulletType, barrels[i].bulletSpawner.position, barrels[i].transform.rotation);
                    bullet.Initialize(tankRigidbody);
                    barrels[i].gunSmokeParticles.Play();


                    Singleton<Statistics>.Instance.BulletsFired++;
                    lastShootTime = Time.time;

                    // Builds up per-barrel rapid-fire values only at rapid-fire upgrade level 0.
                    if (rapidFire > 0 && PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].UnlockedLevel < 1) {
                        rapidAlfa[i] += 0.2f + i * 0.05f;
                    }

                    if (rapidFire > 0) {
                        AudioManager.PlaySound(barrels[i].transform.position, "powerup_rapidfire_shell");
                    } else {
                        AudioManager.PlaySound(barrels[i].transform.position, "shoot_std_shell");
                    }
                    
                    // Unit vector along the barrel's world angle. Recoil pushes against it.
                    Vector3 barrelDirection = Quaternion.AngleAxis(barrels[i].transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;
                    StartCoroutine(Recoil(barrelDirection));
                }
            }
        }

        // The mass-effect volley does not depend on overheat and is rate-limited to one every 0.5
        // s, or every 0.3 s from upgrade level 1. Each active barrel spawns one beam scaled to the
        // tank and carrying the current charge.
        if (ActiveMassEffectGun && !activeLaser) {
            float threshold = 0.5f;
            if (PlayerData.powerUpsData[PowerUpData.PowerUpType.MASS_EFFECT].UnlockedLevel >= 1) {
                threshold = 0.3f;
            }

            if (Time.time - meGunTime >= threshold) {
                meGunTime = Time.time;
                for (int i = 0; i < NumberOfBarrels; i++) {
                    MELaser laser = ProjectileManager.Spawn<MELaser>(BulletType.MassEffect, barrels[i].bulletSpawner.position, barrels[i].transform.rotation);
                    laser.transform.localScale = Vector3.one * MushroomScale;
                    EffectsManager.RescaleParticles(laser.gameObject, MushroomScale);


                    laser.Charge = massEffectChargeTime;
                    AudioManager.PlaySound(barrels[i].transform.position, "powerup_mass_effect_shoot");
                }
            }
        }
    }

    /// <summary>
    /// Reverses the shot direction and keeps only a backward and slightly downward push. A level
    /// barrel gives (-10, 0), or -50000 units of force. Multi-barrel divides it by 3, rapid fire
    /// level 1 or higher multiplies it by 0.75 and big bullet doubles it. The force is applied
    /// once, two physics steps after the shot.
    /// </summary>
    private IEnumerator Recoil(Vector3 direction) {
        direction = -direction;
        direction.y = Mathf.Clamp(direction.y, -0.1f, 0f);
        direction.x = Mathf.Clamp(direction.x, -1f, 0f) * 10f;

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.MULTI_BARREL)) {
            direction /= 3f;
        }

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.RAPID_FIRE) && (PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].UnlockedLevel >= 1)) {
            direction *= 0.75f;
        }

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET)) {
            direction *= 2f;
        }

        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        tankRigidbody.AddForce(direction * 5000f, ForceMode2D.Force);
    }

    /// <summary>
    /// Switching the field off spawns the break effect on the tank and plays the field particles
    /// before the parent object is hidden.
    /// </summary>
    private void SetForceField(bool enabled) {
        if (!enabled) {
            Instantiate(PersistentSingleton<EffectsManager>.Instance.ForceFieldBreakFx, transform.position, transform.rotation, transform);
            forceFieldParticles.Play();
        }

        forceField = enabled;
        forceFieldParentObject.SetActive(forceField);
    }


    /// <summary>
    /// With onlyParticles, only the glow's play state changes, and only when it differs. Otherwise
    /// the normal and double-jump caterpillar meshes swap visibility.
    /// </summary>
    public void EnableDoubleJumpFX(bool active, bool onlyParticles = false) {
        if (onlyParticles) {
            if (active && !doubleJumpFx.isPlaying) {
                doubleJumpFx.Play();
            } else if (!active && doubleJumpFx.isPlaying) {
                doubleJumpFx.Stop();
            }
        } else {
            caterpillar.gameObject.SetActive(!active);
            doubleJumpCaterpillar.gameObject.SetActive(active);
        }
    }

    public void SpawnJumpFx() {
        EffectsManager.Spawn(EffectType.Jump, jumpFxSource.position);
    }

    /// <summary>
    /// Jumps are blocked during a smash or dash. An air jump needs 1 ≤ jumpCount &lt; maxJumpCount
    /// and sets a fixed upward speed plus 2 forward. A first jump needs jumpCount 0 and either
    /// being grounded or having air jumps. Balloons replace jumping with a delayed lift.
    /// </summary>
    public void ApplyJump() {
        if (!usedSmash && !isDashing) {
            if (!activeBaloons) {
                if (jumpCount > 0 && jumpCount < maxJumpCount) {
                    float airJumpSpeed = 18f;
                    if (PlayerData.powerUpsData[PowerUpData.PowerUpType.DOUBLE_JUMP].UnlockedLevel >= 0) {
                        airJumpSpeed = 20f;
                    }

                    tankRigidbody.velocity = new Vector3(tankRigidbody.velocity.x + 2, airJumpSpeed);
                    dropedBomb = false;
                    jumpCount++;
                    jumped = true;
                    SpawnJumpFx();
                    AudioManager.PlaySound(transform.position, "powerup_double_jump");
                } else if (!isInTheAir || maxJumpCount > 1) {
                    // A first jump started while already airborne counts as two, so with
                    // maxJumpCount 2 jumpCount goes from 0 to 2 and no air jump remains.
                    if (jumpCount == 0) {
                        if (isInTheAir) {
                            jumpCount++;
                        }

                        lastJumpTime = Time.time;
                        // Setting isPressedLeft here lets FixedUpdate keep pushing the jump for
                        // maxJumpTime, and moving afterShockTime back closes the post-smash
                        // immunity window.
                        isPressedLeft = true;
                        isInTheAir = true;
                        jumpCount++;
                        jumped = true;

                        SpawnJumpFx();

                        afterShockTime = Time.time - 4f;
                        AudioManager.PlaySound(transform.position, "std_jump");
                    }
                }
            } else if (activeBaloons) {
                AudioManager.PlaySound("powerup_balloons_use");
                StartCoroutine(JumpBalloonsDelay());
                isPressedLeft = true;
                isInTheAir = true;
                afterShockTime = Time.time - 4f;
                balloonsFxObject.Play();
            }
        }
    }

    /// <summary>
    /// Spawns the bomb 1.5 units ahead of the tank. When the bombard level check passes, the bomb
    /// also takes the tank's horizontal speed. dropedBomb blocks another bomb until an air jump or
    /// landing.
    /// </summary>
    public void DropBomb() {
        dropedBomb = true;
        DropBomb bomb = Instantiate(PersistentSingleton<ResourcesManager>.Instance.playerBomb).GetComponent<DropBomb>();
        bomb.transform.position = transform.position + new Vector3(1.5f, 0);
        if (PlayerData.powerUpsData[PowerUpData.PowerUpType.BOMBARD].UnlockedLevel >= 0) {
            bomb.GetComponent<Rigidbody2D>().velocity += new Vector2(tankRigidbody.velocity.x, 0);
        }
        
        AudioManager.PlaySound(transform.position, "powerup_bombardment_bomb");
    }

    public void ApplySmash(TankInputManager.Direction direction, bool entranceSequence = false) {
        // By operator precedence this reads as (airborne, no smash since landing, and smash
        // active) or entranceSequence, so the entrance call bypasses every other requirement.
        if (isInTheAir && (!usedSmashUp) && activeSmash || entranceSequence) {
            if (direction == TankInputManager.Direction.DOWN) {
                // A down smash needs a height above 3 units plus the extra scale, so 4 units for a
                // tank at scale 2. The sound below still plays when this height check fails.
                if (distanceFromGround > 3 + (MushroomScale - 1)) {
                    if (!usedSmash) {
                        smashFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.SmashFx);
                        smashFx.transform.parent = transform;
                        smashFx.transform.localPosition = Vector3.zero;
                        smashFx.transform.localScale = Vector3.one;
                        smashFx.GetComponentInChildren<ParticleSystem>().startSize *= MushroomScale;

                        tankRigidbody.velocity = new Vector3(tankRigidbody.velocity.x, -20f);
                        usedSmash = true;
                        usedSmashUp = true;
                    }
                }
            }

            // An up smash has no height check. It launches at 30 upward, and DisableSmashUp cuts
            // it short after 0.3 s.
            if (direction == TankInputManager.Direction.UP) {
                smashFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.SmashFx);
                smashFx.transform.parent = transform;
                smashFx.transform.localPosition = new Vector3(0.23f, -1.46f, 0);
                smashFx.transform.localScale = Vector3.one;
                smashFx.GetComponentInChildren<ParticleSystem>().startSize *= MushroomScale;
                tankRigidbody.velocity = new Vector3(tankRigidbody.velocity.x, 30f);
                usedSmashUp = true;
                usedSmash = true;
                StartCoroutine(DisableSmashUp());
            }

            AudioManager.PlaySound(transform.position, "powerup_smash_use");
        }
    }

    /// <summary>
    /// Needs UpdateDash to allow a dash, a found target, and no dash in progress. lastDashTime is
    /// set here, so the next UpdateDash starts the cooldown.
    /// </summary>
    public void ApplyDash() {
        if (canDash && closestEnemy != null && !isDashing) {
            lastDashTime = Time.time;
            AudioManager.PlaySound("powerup_dash_use");
            StartCoroutine(Dash(closestEnemy));
        }
    }

    /// <summary>
    /// Stops the tank and turns gravity off, waits dashChargeTime, then for up to 1 s of physics
    /// steps points velocity at the target's lastPosition at dashSpeed. The trail rotates with it.
    /// If the target disappears, DisableDash ends the loop by clearing isDashing.
    /// </summary>
    private IEnumerator Dash(Enemy target) {
        if (isDashing) {
            yield break;
        }

        float timer = 1f;
        Vector2 heading = default;
        dashStopped = false;
        tankRigidbody.gravityScale = 0;

        if (dashEffectParticles == null) {
            dashEffectParticles = Instantiate(PersistentSingleton<EffectsManager>.Instance.DashTravelFx, fxCenter.position, fxCenter.rotation, fxCenter).GetComponent<ParticleSystem>();
        } else {
            dashEffectParticles.Play();
        }

        EffectsManager.RescaleParticles(dashEffectParticles.gameObject, MushroomScale);
        // The particle effect is rescaled to the tank's scale, and the object's local scale is set
        // to the inverse of that scale.
        dashEffectParticles.gameObject.transform.localScale = Vector2.one / MushroomScale;

        tankRigidbody.velocity = Vector3.zero;
        isDashing = true;

        yield return new WaitForSeconds(dashChargeTime);
        while (isDashing && timer > 0) {
            //if all things are ready
            if (target != null && target.gameObject.activeInHierarchy && !dashStopped) {
                heading = target.lastPosition - transform.position;
                tankRigidbody.velocity = heading.normalized * dashSpeed;
                tankRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
                float rotationZ = Mathf.Atan2(heading.y, heading.x) * Mathf.Rad2Deg;
                
                dashEffectParticles.transform.rotation = Quaternion.Euler(0, 0, rotationZ);
            } else {
                //if something is wrong - stops, and get back to the default-game mode.
                StartCoroutine(DisableDash(0f));
            }

            yield return new WaitForFixedUpdate();
            timer -= Time.fixedDeltaTime;
        }

        // DisableDash guards on dashStopped, so this final call does nothing when the dash was
        // already stopped by a target loss or a hit.
        StartCoroutine(DisableDash(0f));
    }

    /// <summary>
    /// Runs its body once per dash. It restores gravity, removes horizontal speed and halves
    /// vertical speed on the tank and every child body, then after the delay frees rotation and
    /// clears isDashing.
    /// </summary>
    public IEnumerator DisableDash(float delay) {
        if (isDashing && !dashStopped) {
            dashStopped = true;
            tankRigidbody.gravityScale = defaultGravityScale;
            tankRigidbody.velocity = new Vector3(0, tankRigidbody.velocity.y * 0.5f, 0);
            Rigidbody2D[] bodies = tankRigidbody.GetComponentsInChildren<Rigidbody2D>();
            foreach (Rigidbody2D r in bodies) {
                r.velocity = new Vector3(0, r.velocity.y * 0.5f, 0);
            }

            if (delay > 0) {
                yield return new WaitForSeconds(delay);
            }

            tankRigidbody.constraints = RigidbodyConstraints2D.None;
            isDashing = false;
            if (dashEffectParticles != null) {
                dashEffectParticles.Stop();
            }
        }
    }

    /// <summary>
    /// At balloons level 0 or 1 the lift waits 0.1 s; higher levels lift on the next frame. The
    /// lift sets vertical speed to 12.
    /// </summary>
    private IEnumerator JumpBalloonsDelay() {
        if (PlayerData.powerUpsData[PowerUpData.PowerUpType.BALLOONS].UnlockedLevel <= 1) {
            yield return new WaitForSeconds(0.1f);
        } else {
            yield return null;
        }

        tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x, 12);
    }

    /// <summary>
    /// If the tank hasn't landed after 0.3 s, the launch is slowed to 5 upward, the smash effect is
    /// removed and usedSmash is cleared. usedSmashUp stays set, so no further smash is possible
    /// before landing.
    /// </summary>
    private IEnumerator DisableSmashUp() {
        yield return new WaitForSeconds(0.3f);
        if (usedSmashUp) {
            tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x, 5f);
            Destroy(smashFx);
            usedSmash = false;
        }
    }

    /// <summary>
    /// Runs only for a real change. It rebuilds the laser sparks at the new scale, two per barrel,
    /// in the same index layout as EnableLaser. The aftershock effect is scaled: going from 2 to 1
    /// divides by 2, and going from 1 to 2 multiplies by 2.
    /// </summary>
    private void SetMushroomScale(float value) {
        if (_mushroomScale != value) {
            if (activeLaser) {
                for (int i = 0; i < laserEffects.Count; i++) {
                    Destroy(laserEffects[i].gameObject);
                }

                laserEffects.Clear();

                for (int i = 0; i < barrels.Count; i++) {
                    laserEffects.Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserSparksFx).GetComponent<ParticleSystem>());
                    EffectsManager.RescaleParticles(laserEffects[laserEffects.Count - 1].gameObject, value);
                    laserEffects[laserEffects.Count - 1].transform.parent = barrels[i].bulletSpawner;
                    laserEffects[laserEffects.Count - 1].transform.localPosition = Vector3.zero;

                    laserEffects.Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserSparksFx).GetComponent<ParticleSystem>());
                    EffectsManager.RescaleParticles(laserEffects[laserEffects.Count - 1].gameObject, value);
                    laserEffects[laserEffects.Count - 1].transform.parent = barrels[i].bulletSpawner;
                    laserEffects[laserEffects.Count - 1].transform.localPosition = Vector3.zero;
                }
            }

            if (activeAfterShock && smashFx != null) {
                if (_mushroomScale > value) {
                    smashFx.transform.localScale /= _mushroomScale;
                    foreach (ParticleSystem ps in smashFx.GetComponentsInChildren<ParticleSystem>()) {
                        ps.startSize /= _mushroomScale;
                    }
                } else if (value > _mushroomScale) {
                    smashFx.transform.localScale *= value;
                    foreach (ParticleSystem ps in smashFx.GetComponentsInChildren<ParticleSystem>()) {
                        ps.startSize *= value;
                    }
                }
            }
        }

        // The steps from here run on every call, even with the same value, rescaling the dash
        // indicator, shields and invincibility effect and refreshing the mass-effect barrels and
        // balloons.
        _mushroomScale = value;

        EffectsManager.RescaleParticles(dashActiveObject, value);
        if (ActiveMassEffectGun) {
            for (int i = 0; i < barrels.Count; i++) {
                barrels[i].SetMassEffect(ActiveMassEffectGun);
            }
        }

        EffectsManager.RescaleParticles(forceFieldParentObject, value);
        EffectsManager.RescaleParticles(bonusShieldEffect, value);
        EffectsManager.RescaleParticles(invincibilityEffect, value);

        if (activeBaloons) {
            balloons.Refresh();
        }
    }

    /// <summary>
    /// Lifting the fire side fires a volley, except during a dash, and stops the mass-effect charge
    /// loop. Lifting the jump side ends the held jump and clears the flag that blocks flicks.
    /// </summary>
    public void OnInputUp(TankInputManager.Side side, Vector2 position) {
        if (entrance) return;
        displayingTrajectory = false;

        switch (side) {
            case TankInputManager.Side.RIGHT:
                isPressedRight = false;

                if (!isDashing) {
                    FireBullet();
                }

                if (ActiveMassEffectGun) {
                    AudioManager.StopLoopingSound("powerup_mass_effect_charge");
                }

                break;
            case TankInputManager.Side.LEFT:
                isPressedLeft = false;
                slowFall = false;
                jumped = false;
                break;
        }
    }

    public void OnInputDown(TankInputManager.Side side, Vector2 position) {
        if (entrance) return;
        switch (side) {
            case TankInputManager.Side.RIGHT:
                isPressedRight = true;

                // Records the press position so the first Aim call measures movement from here
                // instead of from an old touch.
                barrelMove = Camera.main.ScreenToViewportPoint(position);

                displayingTrajectory = true;

                if (ActiveMassEffectGun) {
                    AudioManager.PlaySound("powerup_mass_effect_charge", true);
                }

                break;
            case TankInputManager.Side.LEFT:
                // Presses less than 0.05 s after the previous jump start keep the old start time.
                if (Time.time - startJumpTime >= 0.05f) {
                    startJumpTime = Time.time;
                }

                // A jump happens only on a fresh press. The same press drops a bomb if the tank is
                // more than 3 units up, the power-up is on and no bomb has been dropped this air
                // time.
                if (!isPressedLeft) {
                    ApplyJump();

                    if (distanceFromGround > 3 && !dropedBomb && activeDropBomb) {
                        DropBomb();
                    }
                }

                break;
        }

        // A tap on either side can start a dash. The tap area is a square centred on the target,
        // so with size 5 an enemy at (50, 4) accepts taps with x from 47.5 to 52.5 and y from 1.5
        // to 6.5.
        if (canDash && closestEnemy != null) {
            Vector3 pos = CameraScript.Instance.cameraComponent.ScreenToWorldPoint(position);
            if (new Rect(closestEnemy.lastPosition - (Vector3.one * dashTouchSize / 2), Vector2.one * dashTouchSize).Contains(pos)) {
                ApplyDash();
            }
        }
    }

    public void OnInputHold(TankInputManager.Side side, Vector2 position) {
        if (entrance) return;
        switch (side) {
            case TankInputManager.Side.RIGHT:
                // Aiming happens only for a press that began after the entrance ended, because
                // OnInputDown is what sets isPressedRight.
                if (isPressedRight) {
                    Aim(position);
                }

                break;
        }
    }

    public void OnInputFlick(TankInputManager.Side side, TankInputManager.Direction direction) {
        if (entrance) return;
        // Only a downward flick on the jump side does anything, and only when the current press
        // has not jumped.
        if (side.Equals(TankInputManager.Side.LEFT) && !jumped) {
            switch (direction) {
                case TankInputManager.Direction.DOWN:
                    ApplySmash(direction);
                    break;
                case TankInputManager.Direction.UP:
                    break;
                case TankInputManager.Direction.RIGHT:
                    break;
            }
        }
    }


    private void SetBarrelNumber(int value) {
        if (numberOfBarrels == value) {
            return;
        }

        numberOfBarrels = value;

        // The spread is chosen from the requested count before clamping, so a request of 7 still
        // uses 20 degrees with 5 barrels.
        if (numberOfBarrels >= 4) {
            barrelOffset = 20;
        } else {
            barrelOffset = 35;
        }

        if (numberOfBarrels > barrels.Count) {
            numberOfBarrels = barrels.Count;
        }

        // Pulls barrel 0 down so the top barrel stays within the maximum. With 3 barrels at 40
        // degrees and 35 apart, 40 + 70 = 110, so barrel 0 becomes 20.
        if (currentBarrelAngle + (numberOfBarrels - 1) * barrelOffset > maxBarrelAngle) {
            currentBarrelAngle = maxBarrelAngle - (numberOfBarrels - 1) * barrelOffset;
        }

        for (int i = 0; i < barrels.Count; i++) {
            if (i < numberOfBarrels) {
                barrels[i].gameObject.SetActive(true);
                barrels[i].transform.localRotation = Quaternion.Euler(0, 0, currentBarrelAngle + barrelOffset * i);
            } else {
                // Hidden barrels have their beam segments stopped so no beam stays visible from a
                // barrel that is switched off.
                if (activeLaser) {
                    for (int j = 0; j < laserParts[i].Count; j++) {
                        laserParts[i][j].Stop();
                    }
                }

                barrels[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Level 3 is treated as level 2. Any level above 0 switches on the level-2 blade and level 0
    /// the level-1 blade. These are only switched on here, while the blade parent follows active.
    /// </summary>
    public void SetGunBlade(bool active) {
        int upgradeLevel = PlayerData.powerUpsData[PowerUpData.PowerUpType.GUNBLADE].UnlockedLevel;
        if (upgradeLevel == 3) {
            upgradeLevel = 2;
        }

        for (int i = 0; i < barrels.Count; i++) {
            barrels[i].gunblade.SetActive(active);
            if (upgradeLevel > 0) {
                barrels[i].gunbladeLevel_2.SetActive(true);
            } else {
                barrels[i].gunbladeLevel_1.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Calculates the proper trajectory for each of the barrels.
    /// </summary>
    private void PredictTrajectory() {
        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Any(s => s == PowerUpData.PowerUpType.LASER)) {
            for (int i = 0; i < barrels.Count; i++) {
                barrels[i].trajectoryLine.enabled = false;
            }
        } else {
            // The base preview speed is 700. The mass-effect gun, or rapid fire at level 1 or
            // higher, makes the line straight, and rapid fire also raises the speed to 1200.
            trajectorySpeed = 700f;
            trajectoryIsStraight = false;
            trajectoryGravityScale = 1f;

            if (Singleton<PowerUpsManager>.Instance.activePowerUps.Any(s => s == PowerUpData.PowerUpType.MASS_EFFECT)) {
                trajectoryIsStraight = true;
            }

            if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.RAPID_FIRE)) {
                if (PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].UnlockedLevel >= 1) {
                    trajectoryIsStraight = true;
                    trajectorySpeed += 500f;
                }
            }

            for (int i = 0; i < numberOfBarrels; i++) {
                // Barrels too hot to fire are skipped, and their lines are left as they were.
                if (barrels[i].OverheatValue > 0.5f) {
                    continue;
                }
                
                //Calculate of vector
                Vector3 barrelDirection = Quaternion.AngleAxis(barrels[i].transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;
                // Big bullets slow the preview to three quarters of the speed and, for arcing
                // shots, halve the gravity.
                if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET)) {
                    trajectorySpeed = (trajectorySpeed * 3f) / 4f;
                    if (!trajectoryIsStraight) {
                        trajectoryGravityScale *= 0.5f;
                    }
                }

                // Dividing by 50 turns the speed into the launch velocity, so 700 gives 14 units
                // per second along the barrel. Arcing shots also inherit the tank's horizontal
                // velocity, while straight shots use zero gravity.
                Vector2 initSpeed = (Vector2) (barrelDirection * trajectorySpeed / 50.0f);
                if(trajectoryIsStraight) {
                    trajectoryGravityScale = 0;
                } else {
                    initSpeed += new Vector2(tankRigidbody.velocity.x, 0f);
                }

                trajectoryPlotPoints = TrajectoryPredictor.Plot(trajectoryGravityScale, (Vector2) barrels[i].bulletSpawner.position, initSpeed, 8);
                
                // Display required trajectory line.
                if(!barrels[i].trajectoryLine.enabled) {
                    barrels[i].trajectoryLine.enabled = true;
                }            
               barrels[i].trajectoryLine.positionCount = trajectoryPlotPoints.Length;
               barrels[i].trajectoryLine.SetPositions(trajectoryPlotPoints);
            }

            //Turn-off trajectory of barrels that are not in use.
            for (int i = numberOfBarrels; i < barrels.Count; i++) {
                if(barrels[i].trajectoryLine.enabled) {
                    barrels[i].trajectoryLine.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Handles landing on an enemy's top and is ignored during a smash. On spikes or a megahog the
    /// tank is always hurt, and the enemy dies if the force field or mushroom applies and is only
    /// damaged otherwise. A big tank deals 2 damage with no bounce. A normal tank damages the enemy
    /// and bounces.
    /// </summary>
    private void ProcessBounce(Enemy e) {
        if (!usedSmash) {
            if (e.enemyType.Equals(EnemyManager.EnemyType.SPIKES) || e.enemyType.Equals(EnemyManager.EnemyType.MEGAHOG)) {
                if ((ForceField && PlayerData.powerUpsData[PowerUpData.PowerUpType.FORCE_FIELD].UnlockedLevel >= 0) || 
                    (MushroomScale > 1 && PlayerData.powerUpsData[PowerUpData.PowerUpType.MUSHROOM].UnlockedLevel >= 0)) {
                    e.Die();
                } else {
                    e.TakeDamage();
                }

                TakeDamage(); //<--- jumped on spikes? Damage for you!
            } else if (MushroomScale > 1) {
                e.hitBy = KillStreak.KilledBy.BIG_JUMP;
                e.TakeDamage(2);
            } else {
                e.hitBy = KillStreak.KilledBy.JUMP;
                e.TakeDamage();

                // At most one bounce every 0.1 s: 18 upward plus 3.5 forward. The screen shakes
                // except for the four helicopter types. The statistic and achievement check still
                // count every contact.
                if (Time.time - lastBounceJump >= 0.1f) {
                    if (!e.enemyType.Equals(EnemyManager.EnemyType.HELI) && (!e.enemyType.Equals(EnemyManager.EnemyType.MOVING_HELI))
                        && (!e.enemyType.Equals(EnemyManager.EnemyType.HELI_BULDOGER)) && (!e.enemyType.Equals(EnemyManager.EnemyType.MINER_HELI))) {
                        CameraScript.Shake(0.001f, MushroomScale > 1 ? 0.05f : 0.02f);
                    }

                    EffectsManager.Spawn(EffectType.JumpOnEnemy, jumpFxSource.position);
                    tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x + 3.5f, 18f);
                    lastBounceJump = Time.time;
                    isInTheAir = true;
                }

                PlayerData.TotalStatistics.jumpsOnEnemies++;
                PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Jump);
            }
        }
    }

    /// <summary>
    /// Restores normal time, releases input locks and adds 1 HP. A revive from 0 HP leaves the tank
    /// at 1.
    /// </summary>
    public void Revive() {
        Time.timeScale = 1;
        InputManager.ReleaseAllLocks();

        PersistentSingleton<GameManager>.Instance.PlayerRevived = true;
        HP += 1;
    }

    /// <summary>
    /// Turns the laser off first so its segments and sparks are cleaned up. It then records the
    /// nemesis, stops the motors, explodes, destroys the tank 0.2 s later and ends the game.
    /// </summary>
    public void Kill() {
        CameraScript.Shake(0.003f, 0.3f);

        if (activeLaser) {
            EnableLaser(false);
        }

        PlayerData.TotalStatistics.nemesis[nemesis]++;
        Singleton<Statistics>.Instance.nemesis = nemesis;

        destroyed = true;
        targetSpeed = 0;
        currentSpeed = 0;
        Instantiate(PersistentSingleton<EffectsManager>.Instance.PlayerExplosion, transform.position, PersistentSingleton<EffectsManager>.Instance.PlayerExplosion.transform.rotation);

        AudioManager.StopAllLoopingSounds();
        AudioManager.PlaySound(transform.position, "player_death");

        Destroy(gameObject, 0.2f);
        PersistentSingleton<GameManager>.Instance.EndGame();
    }

    /// <summary>
    /// Does nothing after Kill or while invincible. The first death with enough collected intel
    /// shows the continue screen and starts invincibility, returning false. Any other death calls
    /// Kill and returns true.
    /// </summary>
    public override bool Die() {
        if (!destroyed && invincibilityTimer <= 0f) {
            if (!lastChanceTriggered && PlayerData.TotalStatistics.intelCollected >= GlobalSettings.ReviveUnlockIntel) {
                lastChanceTriggered = true;
                ScreenManager.ShowScreen<ContinueScreen>();
                invincibilityTimer = InvincibilityDuration;
                return destroyed;
            } else {
                Kill();
                return true;
            }
        }

        return false;
    }

    public override void TakeDamage(float damage) {
        // No damage during a smash, within 0.1 s of a smash landing, or while invincible.
        if (usedSmash || Time.time - afterShockTime <= 0.1f || invincibilityTimer > 0) {
            return;
        }

        // The force field absorbs hits until shieldLife runs out, a big tank loses its mushroom
        // instead of HP, and only an unprotected tank reaches the base damage.
        if (ForceField) {
            shieldLife--;
            if (shieldLife <= 0) {
                StartCoroutine(Singleton<PowerUpsManager>.Instance.DisablePowerUp(PowerUpData.PowerUpType.FORCE_FIELD, 0f));
                AudioManager.PlaySound(transform.position, "powerup_forcefield_break");
            } else {
                Instantiate(PersistentSingleton<EffectsManager>.Instance.ForceFieldHit, forceFieldParentObject.transform);
                AudioManager.PlaySound(transform.position, "powerup_forcefield_hit");
            }
        } else if (MushroomScale > 1) {
            StartCoroutine(Singleton<PowerUpsManager>.Instance.DisablePowerUp(PowerUpData.PowerUpType.MUSHROOM, 0f));
        } else {
            base.TakeDamage(damage);
        }
    }

    /// <summary>
    /// Looks for the Enemy component on the root of each ENEMY-layer collider in range. It keeps
    /// the nearest one whose lastPosition is at least 2 units ahead in x, or returns null if there
    /// is none. Several colliders on one enemy simply compare the same distance.
    /// </summary>
    private Enemy GetClosestEnemyInFront() {
        string layer = "ENEMY";
        var enemiesToCheck = Physics2D.OverlapCircleAll(transform.position, proximityRange, 1 << LayerMask.NameToLayer(layer));
        float distance = float.MaxValue;
        Enemy target = null;

        for (int i = 0; i < enemiesToCheck.Length; i++) {
            Enemy e = enemiesToCheck[i].transform.root.gameObject.GetComponent<Enemy>();

            if (e == null) {
                continue;
            }

            float enemyDistance = Vector2.Distance(e.lastPosition, transform.position);

            var heading = ((Vector2) (e.lastPosition - transform.position));
            if (enemyDistance < distance && heading.x >= 2) {
                target = e;
                distance = enemyDistance;
            }
        }

        return target;
    }

    private void UpdateDash() {
        if (!Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.DASH)) {
            if (dashTargetObject) {
                Destroy(dashTargetObject);
            }
        }

        // A dash is allowed only with the power-up active and at least dashCooldown seconds since
        // the last dash start.
        if ((lastDashTime + dashCooldown <= Time.time) && Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.DASH)) {
            canDash = true;
        } else {
            canDash = false;
        }

        // The indicator is created on first use and scaled to the tank's scale at that moment.
        // SetMushroomScale rescales it later.
        if (dashActiveObject == null) {
            dashActiveObject = Instantiate(PersistentSingleton<EffectsManager>.Instance.DashActiveFx, fxCenter.position, fxCenter.rotation, fxCenter);

            EffectsManager.RescaleParticles(dashActiveObject, MushroomScale);
        }

        dashActiveObject.SetActive(canDash);

        if (canDash) {
            if (framesTillClosestEnemyCheck <= 0) {
                closestEnemy = GetClosestEnemyInFront();
                framesTillClosestEnemyCheck = closestEnemyCheckWait;
            } else {
                framesTillClosestEnemyCheck--;
            }

            // The marker is parented to the target and moved to the target's lastPosition plus the
            // offset every frame, so it follows the enemy.
            if (closestEnemy != null) {
                if (dashTargetObject == null) {
                    dashTargetObject = Instantiate(PersistentSingleton<EffectsManager>.Instance.DashTargetFx, closestEnemy.lastPosition + dashTargetFxOffset,
                        closestEnemy.transform.rotation, closestEnemy.transform);
                } else {
                    dashTargetObject.transform.parent = closestEnemy.transform;
                    dashTargetObject.transform.position = closestEnemy.lastPosition + dashTargetFxOffset;
                }
            } else {
                Destroy(dashTargetObject);
                dashTargetObject = null;
            }
        }
    }

    /// <summary>
    /// Does nothing when the state is unchanged. Enabling adds two spark systems for each of the
    /// five barrels and hides the bullet and mass-effect visuals. Disabling destroys the beam
    /// segments and sparks and brings back whichever weapon the mass-effect flag selects.
    /// </summary>
    public void EnableLaser(bool enable) {
        if (activeLaser == enable) return;

        laserTime = Time.time;
        activeLaser = enable;

        for (int i = 0; i < barrels.Count; i++) {
            if (enable) {
                laserEffects.Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserSparksFx).GetComponent<ParticleSystem>());
                EffectsManager.RescaleParticles(laserEffects[laserEffects.Count - 1].gameObject, MushroomScale);
                laserEffects[laserEffects.Count - 1].transform.parent = barrels[i].bulletSpawner;
                laserEffects[laserEffects.Count - 1].transform.localPosition = Vector3.zero;

                laserEffects.Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserSparksFx).GetComponent<ParticleSystem>());
                EffectsManager.RescaleParticles(laserEffects[laserEffects.Count - 1].gameObject, MushroomScale);
                laserEffects[laserEffects.Count - 1].transform.parent = barrels[i].bulletSpawner;
                laserEffects[laserEffects.Count - 1].transform.localPosition = Vector3.zero;
                barrels[i].basicWeapon.SetActive(!enable);
                barrels[i].massEffect.SetActive(!enable);
            } else {
                for (int j = 0; j < laserParts[i].Count; j++) {
                    Destroy(laserParts[i][j].gameObject);
                }

                laserParts[i].Clear();

                barrels[i].basicWeapon.SetActive(!ActiveMassEffectGun);
                barrels[i].massEffect.SetActive(ActiveMassEffectGun);
            }

            barrels[i].laser.SetActive(enable);
        }

        if (!enable) {
            for (int i = 0; i < laserEffects.Count; i++) {
                Destroy(laserEffects[i].gameObject);
            }

            laserEffects.Clear();
        }
    }

    public void UpdateLaser() {
        int layerMask;
        EnemyManager.EnemyType enemyType = EnemyManager.EnemyType.BULDOGER; // reset

        for (int i = 0; i < NumberOfBarrels; i++) {
            // When the muzzle has CEILING below it or GROUND above it within 50 units, that
            // barrel's sparks and beam segments are stopped for this frame.
            hit = Physics2D.Raycast(barrels[i].bulletSpawner.position, -Vector2.up, 50, 1 << LayerMask.NameToLayer("CEILING"));
            groundHit = Physics2D.Raycast(barrels[i].bulletSpawner.position, Vector2.up, 50, 1 << LayerMask.NameToLayer("GROUND"));

            if (hit.transform != null || groundHit.transform != null) {
                for (int j = 0; j < 2; j++) {
                    if (laserEffects[i * 2 + j].isPlaying) {
                        laserEffects[i * 2 + j].Stop();
                    }
                }

                for (int j = 0; j < laserParts[i].Count; j++) {
                    laserParts[i][j].Stop();
                }
            } else {
                for (int j = 0; j < 2; j++) {
                    if (!laserEffects[i * 2 + j].isPlaying) {
                        laserEffects[i * 2 + j].Play();
                    }
                }

                // The first segment may hit enemies, both armor layers, ground, checkpoints, enemy
                // bullets and the ceiling.
                laserBasePoint = barrels[i].bulletSpawner.position;
                // Layers which are damaged by laser
                layerMask = 1 << LayerMask.NameToLayer("ENEMY") |
                            1 << LayerMask.NameToLayer("ARMOR_FRONT") |
                            1 << LayerMask.NameToLayer("ARMOR_TOP") |
                            1 << LayerMask.NameToLayer("GROUND") |
                            1 << LayerMask.NameToLayer("CHECKPOINT") |
                            1 << LayerMask.NameToLayer("ENEMY_BULLET") |
                            1 << LayerMask.NameToLayer("CEILING");

                reflectedLaser = true;
                laserAngleVector = Quaternion.AngleAxis(barrels[i].transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;
                int segment = 0;

                while (reflectedLaser) {
                    bool raycastHit = false;

                    if (segment > 10) {
                        Debug.LogError("Looped reflections!!!");
                        // Reflection chains stop after eleven segments (segment 0 through 10),
                        // so a beam bouncing between two mirrors cannot loop forever within a
                        // frame.
                        break;
                    }

                    if (laserParts[i].Count <= segment) {
                        laserParts[i].Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserLineRenderer).GetComponent<LaserPart>());
                    }

                    if (segment == 0) {
                        // The first segment takes the first hit. Later segments skip the object
                        // the previous segment reflected off, so a beam does not hit its own
                        // mirror again.
                        hit = Physics2D.Raycast(laserBasePoint, laserAngleVector, laserParts[i][segment].laserLength, layerMask);
                        raycastHit = true;
                    } else {
                        RaycastHit2D[] hits = Physics2D.RaycastAll(laserBasePoint, laserAngleVector, laserParts[i][segment].laserLength, layerMask);
                        foreach (RaycastHit2D h in hits) {
                            if (h.transform != null && laserParts[i][segment - 1].refletedFrom != h.collider.gameObject) {
                                raycastHit = true;
                                hit = h;
                                break;
                            }
                        }
                    }


                    // With no hit, the segment is drawn at its full length and the chain ends.
                    if (!raycastHit || hit.transform == null) {
                        laserParts[i][segment].SetPosition(null, laserBasePoint, laserBasePoint + laserAngleVector * laserParts[i][segment].laserLength, MushroomScale);
                        reflectedLaser = false;
                        break;
                    } else {
                        laserParts[i][segment].SetPosition(hit.collider.gameObject, laserBasePoint, hit.point, MushroomScale);


                        if (segment == 0) {
                            // The first segment's length becomes the hit distance plus 0.2. A hit
                            // at 12 units limits the next frame's first ray, and later segments,
                            // to 12.2.
                            laserParts[i][segment].laserLength = Vector3.Distance(laserBasePoint, hit.point) + 0.2f;
                        }

                        DestroyableObject destroyable = hit.collider.transform.root.gameObject.GetComponent<DestroyableObject>();
                        // These four tags reflect the beam, while anything else ends it and takes
                        // damage. The bend grows with the hit's distance from the muzzle: AirArmor
                        // at 10 units bends 22.5 degrees, or 90 after a mirror drone, and Armor or
                        // Megahog on the first segment bends -22.5.
                        if (hit.collider.tag.Equals("Armor") ||
                            hit.collider.tag.Equals("Megahog") ||
                            hit.collider.tag.Equals("AirArmor") ||
                            hit.collider.tag.Equals("MirrorDrone")) {
                            if (hit.collider.tag.Equals("MirrorDrone")) {
                                if (segment == 0) {
                                    laserAngle = 90;
                                } else {
                                    laserAngle = 20;
                                }
                            } else if (hit.collider.tag.Equals("AirArmor")) {
                                laserAngle = 45 * Vector3.Distance(hit.point, barrels[i].bulletSpawner.position) / 20;
                                if (segment > 0 && laserParts[i][segment - 1].refletedFrom.tag.Equals("MirrorDrone")) {
                                    laserAngle *= 4;
                                }

                                // Remembers which reflector redirected the beam, so a beam that
                                // later reaches the tank records that type as the nemesis.
                                enemyType = EnemyManager.EnemyType.HELI_BULDOGER;
                            } else {
                                if (hit.collider.tag.Equals("Megahog")) {
                                    enemyType = EnemyManager.EnemyType.MEGAHOG;
                                } else {
                                    enemyType = EnemyManager.EnemyType.BULDOGER;
                                }

                                if (segment == 0) {
                                    laserAngle = -45 * Vector3.Distance(hit.point, barrels[i].bulletSpawner.position) / 20;
                                } else if (laserParts[i][segment - 1].refletedFrom.tag.Equals("MirrorDrone")) {
                                    laserAngle = 60 - 60 * Vector3.Distance(hit.point, barrels[i].bulletSpawner.position) / 20;
                                }
                            }

                            // The new direction comes from rotating the segment's start point
                            // about the hit point by laserAngle with
                            // MyUtils.RotatePointAroundPivot. It is scaled to the segment length,
                            // and the next segment starts at the hit point.
                            laserReflectionPoint = MyUtils.RotatePointAroundPivot(laserBasePoint, hit.point, new Vector3(0, 0, laserAngle)) - new Vector3(hit.point.x, hit.point.y);
                            laserReflectionPoint = laserReflectionPoint.normalized * laserParts[i][segment].laserLength + new Vector3(hit.point.x, hit.point.y);
                            segment++;
                            laserAngleVector = laserReflectionPoint - new Vector3(hit.point.x, hit.point.y);
                            laserBasePoint = new Vector3(hit.point.x, hit.point.y);

                            // Layers which are damaged by laser, vs layers that reflect the laser
                            layerMask = 1 << LayerMask.NameToLayer("ENEMY") |
                                        1 << LayerMask.NameToLayer("GROUND") |
                                        1 << LayerMask.NameToLayer("ENEMY_BULLET") |
                                        1 << LayerMask.NameToLayer("PLAYER") |
                                        1 << LayerMask.NameToLayer("CEILING") |
                                        1 << LayerMask.NameToLayer("CHECKPOINT");
                        } else {
                            if (destroyable != null) {
                                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("PLAYER")) {
                                    nemesis = enemyType;
                                }

                                if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.MULTI_BARREL)) {
                                    destroyable.hitBy = KillStreak.KilledBy.MULTI_LASER;
                                } else {
                                    destroyable.hitBy = KillStreak.KilledBy.LASER;
                                }

                                // From laser level 1 each frame's hit deals the default
                                // TakeDamage. Below that, damage is 3 per second spread over
                                // frames.
                                if (PlayerData.powerUpsData[PowerUpData.PowerUpType.LASER].UnlockedLevel >= 1) {
                                    destroyable.TakeDamage();
                                } else {
                                    destroyable.TakeDamage(3 * Time.deltaTime);
                                }
                            }

                            reflectedLaser = false;
                        }
                    }
                }

                // Segments left over from longer chains in earlier frames are stopped.
                for (int j = segment + 1; j < laserParts[i].Count; j++) {
                    laserParts[i][j].Stop();
                }
            }
        }
    }

    /// <summary>
    /// Resolves contact with an enemy in priority order: smash, dash, a hit from above, force
    /// field, mushroom. Every path that reaches the end damages both the tank and the enemy.
    /// </summary>
    public void Collision(bool fromTop, Enemy e) {
        if (e == null || e.destroyed) {
            return;
        }
        
        this.nemesis = e.enemyType;

        if (usedSmash) {
            // A smash that follows a jump (jumpCount above 1) is credited as a dunk.
            if (jumpCount > 1) {
                e.hitBy = KillStreak.KilledBy.DUNK;
            }

            AudioManager.PlaySound(transform.position, "powerup_smash_crush");
            e.Die();
            return;
        }

        if (isDashing) {
            StartCoroutine(DisableDash(0.15f));
            e.hitBy = KillStreak.KilledBy.DASH;
            e.Die();
            return;
        }

        if (fromTop) {
            ProcessBounce(e);
            return;
        }
        
        // With the force field the enemy is killed or damaged, and the TakeDamage below then uses
        // up shield life rather than HP.
        if (ForceField) {
            
            if (PlayerData.powerUpsData[PowerUpData.PowerUpType.FORCE_FIELD].UnlockedLevel >= 0) {
                e.Die();
            } else {
                e.TakeDamage();
            }
        } else if (MushroomScale > 1) {
            // A big tank only damages these ground vehicles while they are within 1.5 units of the
            // ground, and takes no damage itself. Any other enemy dies, and the TakeDamage below
            // then removes the mushroom.
            if (e.enemyType.Equals(EnemyManager.EnemyType.TANK) || e.enemyType.Equals(EnemyManager.EnemyType.SPIKES) || e.enemyType.Equals(EnemyManager.EnemyType.SHOOTING_TANK) ||
                e.enemyType.Equals(EnemyManager.EnemyType.JUMPING_TRUCK) || e.enemyType.Equals(EnemyManager.EnemyType.MINI_SHOOTING_TANK) || e.enemyType.Equals(EnemyManager.EnemyType.LONGNOSE)) {
                if (e.DistanceFromGround < 1.5f) {
                    e.TakeDamage();
                    return;
                }
            }

            e.Die();
        }

        TakeDamage();
        e.TakeDamage();
    }

    protected void OnCollisionEnter2D(Collision2D other) {
        if (other.collider.gameObject.layer == LayerMask.NameToLayer("GROUND")) {
            // Landing effects need at least 0.1 s of air time since the last jump, so the take-off
            // contact is not counted as a landing.
            if (isInTheAir && Time.time - lastJumpTime >= 0.1f) {
                if (PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.INTRO) {
                    if (MushroomScale > 1) {
                        AudioManager.PlaySound(transform.position, "land_on_ground_big");
                        CameraScript.Shake(0.001f, 0.05f);
                    } else {
                        AudioManager.PlaySound(transform.position, "land_on_ground");
                        CameraScript.Shake(0.001f, 0.0175f);
                    }
                }

                // The entrance ends on the first ground that is not the starting platform. The
                // camera mode is chosen from the game state, and outside the intro an aftershock
                // effect and a shake mark the drop.
                if (entrance == true && !other.collider.gameObject.CompareTag("StartingPlatform")) {
                    entrance = false;
                    switch (PersistentSingleton<GameManager>.Instance.state) {
                        case GameManager.GameState.INTRO:
                        case GameManager.GameState.MENU:
                        case GameManager.GameState.TUTORIAL:
                            CameraScript.ChangeMode(CameraScript.CameraMode.Menu);
                            break;
                        case GameManager.GameState.GAME:
                            CameraScript.ChangeMode(CameraScript.CameraMode.Game);
                            break;
                    }

                    if (PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.INTRO) {
                        smashFx = Instantiate(PersistentSingleton<ResourcesManager>.Instance.SmashAfterShock).gameObject;
                        CameraScript.Shake(0.00125f, 0.1f);
                    }
                }

                EffectsManager.Spawn(EffectType.Landing, transform.position).transform.localScale = Vector3.one * MushroomScale;
            }
        }

        // The state reset needs 0.2 s since the jump and also accepts armor tops. Between 0.1 and
        // 0.2 s a ground landing plays its effects, but the jump count and air flag stay as they
        // are.
        if (other.collider.gameObject.layer == LayerMask.NameToLayer("GROUND") || other.collider.gameObject.layer == LayerMask.NameToLayer("ARMOR_TOP")) {
            if (isInTheAir && Time.time - lastJumpTime >= 0.2f) {
                jumpCount = 0;
                dropedBomb = false;
                
                if (isDashing) {
                    StartCoroutine(DisableDash(0.15f));
                }

                usedSmashUp = false;
                // A smash landing detaches the old smash effect, sets off an explosion using the
                // smash upgrade's value, and sets afterShockTime to open the 0.1 s immunity and
                // the 3 s aftershock. Both branches spawn the same effect and differ only in shake
                // strength.
                if (usedSmash) {
                    usedSmash = false;
                    Explosion explosion = Instantiate(PersistentSingleton<ResourcesManager>.Instance.explosion).GetComponent<Explosion>();
                    explosion.Initialize(transform.position, 1f,
                        PlayerData.powerUpsData[PowerUpData.PowerUpType.SMASH].CurrentSpecialValue(), 0.2f, 
                        true, Explosion.ExplosionType.SMASH);
                    Instantiate(PersistentSingleton<EffectsManager>.Instance.SmashExplosion, other.contacts[0].point, Quaternion.Euler(0, 0, 0));

                    if (smashFx != null) {
                        smashFx.transform.SetParent(null);
                        smashFx.transform.localScale = Vector3.one;
                    }

                    afterShockTime = Time.time;
                    if (PlayerData.powerUpsData[PowerUpData.PowerUpType.SMASH].UnlockedLevel >= 1) {
                        smashFx = Instantiate(PersistentSingleton<ResourcesManager>.Instance.SmashAfterShock).gameObject;
                        activeAfterShock = true;
                        smashFx.transform.localScale *= MushroomScale;
                        AudioManager.PlaySound(transform.position, "powerup_smash_crush_lvl2");
                        CameraScript.Shake(0.001f, 0.1f);
                    } else {
                        smashFx = Instantiate(PersistentSingleton<ResourcesManager>.Instance.SmashAfterShock).gameObject;
                        activeAfterShock = true;
                        smashFx.transform.localScale *= MushroomScale;
                        AudioManager.PlaySound(transform.position, "powerup_smash_crush_lvl2");
                        CameraScript.Shake(0.002f, 0.1f);
                    }
                }

                isInTheAir = false;
            }
        }
    }

    protected void OnTriggerEnter2D(Collider2D collider) {
        // A trigger passes on the first contact ever, or when it comes from a different collider
        // on any layer other than GROUND and CEILING_COLLIDER. ARMOR_TOP triggers never pass.
        // Collision ignores a null enemy, so non-enemy triggers only update lastCollider.
        if (lastCollider == null || (lastCollider != collider && 
            collider.gameObject.layer != LayerMask.NameToLayer("GROUND") && 
            collider.gameObject.layer != LayerMask.NameToLayer("CEILING_COLLIDER"))) {
            if (collider.gameObject.layer != LayerMask.NameToLayer("ARMOR_TOP")) {
                lastCollider = collider;
                Enemy e = collider.transform.root.gameObject.GetComponent<Enemy>();
                Collision(false, e);
            }
        }
    }

    /// <summary>
    /// Points of the most recent barrel's preview, replaced for each barrel in PredictTrajectory.
    /// </summary>
    private Vector3[] trajectoryPlotPoints;

    #region Invincibility

    /// <summary>
    /// Allows one continue offer for each tank instance.
    /// </summary>
    bool lastChanceTriggered = false;

    /// <summary>
    /// Seconds of invincibility left. While it is above zero, Die and TakeDamage do nothing.
    /// </summary>
    float invincibilityTimer;

    /// <summary>
    /// Last visible state of each effect, so UpdateBonusShields reacts only when the state changes.
    /// </summary>
    bool invincibilityEffectActive;
    GameObject invincibilityEffect;
    ParticleSystem invincibilityParticles, invincibilityBreakParticles;

    bool bonusShieldEffectActive;
    GameObject bonusShieldEffect;
    ParticleSystem bonusShieldParticles, bonusShieldBreakParticles;

    bool trajectoryIsStraight;
    /// <summary>
    /// Last overheat value computed in FixedUpdate and pushed to the barrels.
    /// </summary>
    float overHeatValue;
    #endregion
}
