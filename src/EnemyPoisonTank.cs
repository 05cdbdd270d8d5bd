/*
 * Tank that starts a screen poison effect once it is within 16 units ahead of the player. From
 * then on it drives its wheel hinge motors, easing toward a speed of 1500 within 14 units and 1000
 * farther out. OnEnable starts fumes and a looping sound; Die stops both and detaches the fumes,
 * and OnEnable reparents them.
 */
using UnityEngine;

public class EnemyPoisonTank : Enemy {
	[SerializeField]
	private ParticleSystem fxFumes;
	private Transform fumesParent;
	private Vector3 fumesLocalPosition;
	private bool attacked;

	private JointMotor2D motor;
	private float targetSpeed = 1000;
	/// <summary>
	/// Motor speed actually applied; it ramps toward targetSpeed.
	/// </summary>
	private float currentSpeed;
	private AudioSource audioSource;
	private PoisonImageEffect poisonIE;
	private HingeJoint2D[] hingeJoints;

	protected override void Awake()
	{
		base.Awake();
		motor = new JointMotor2D();
		motor.maxMotorTorque = 10000;
		poisonIE = CameraScript.Instance.GetComponent<PoisonImageEffect>();
		hingeJoints = GetComponentsInChildren<HingeJoint2D>();
		fumesParent = fxFumes.transform.parent;
		fumesLocalPosition = fxFumes.transform.localPosition;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if (audioSource == null)
		{
			audioSource = AudioManager.AttachSound(transform, "enemy_poison_tank", AudioType.LoopingSoundEffect);
		}
		audioSource.Play();
		motor.maxMotorTorque = 10000;
		fxFumes.transform.parent = fumesParent;
		fxFumes.transform.localPosition = fumesLocalPosition;
		fxFumes.Play();
	}

	public void FixedUpdate()
	{
		if (attack && enemyManager.player != null && !destroyed) {
			if (transform.position.x - enemyManager.player.transform.position.x <= 14)
			{
				targetSpeed = 1500;
			}
			else
			{
				targetSpeed = 1000;
			}
			if (attacked)
			{
				// slowly increaset the speed till it reaches the target
				if (currentSpeed < targetSpeed)
				{
					// Adds 50 per physics step, so rising from 0 to 1000 takes 20 steps. Above the
					// target it decays by 5% per step, so 1500 falls below 1000 after about 8
					// steps.
					currentSpeed += 50;
				}
				else if (currentSpeed > targetSpeed)
				{
					currentSpeed *= 0.95f;
				}
				motor.motorSpeed = currentSpeed;
				foreach (HingeJoint2D hingeJoint in hingeJoints)
				{
					// Only hinges on GameObjects tagged Wheel are driven. JointMotor2D is a
					// struct, so it must be assigned again for a new speed to take effect.
					if (hingeJoint.gameObject.CompareTag("Wheel"))
					{
						hingeJoint.motor = motor;
					}
				}
			}
			if (transform.position.x - enemyManager.player.transform.position.x <= 16) {
				// A positive gap means the tank is still ahead of the player. StartEffect is
				// called on every physics step while the gap is within 0 to 16.
				if (transform.position.x - enemyManager.player.transform.position.x > 0)
				{
					attacked = true;
					poisonIE.StartEffect();
				}
			}
		}
	}

	public override bool Die()
	{
		if (audioSource)
		{
			audioSource.Stop();
		}
		// Unparented so the fumes stay in the world after the tank is removed.
		fxFumes.transform.parent = null;
		fxFumes.Stop();
		return base.Die();
	}
}
