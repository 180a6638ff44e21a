/*
 * Zombie pieces launched across the field by 2D physics. Init sets a zombie to WAIT with a
 * kinematic, sleeping body, and Move releases it with an impulse in MOVE state. While moving,
 * FixedUpdate turns it to face its velocity. When it drops below the spawn line, a leader stops
 * there and sets the next spawn point, and any other zombie plays Remove. Hitting a Block or Swat
 * damages that object and sets isCollisioned. Entering Blood turns the footprints red, and Update
 * fades them back to the green color.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdanix;

public class ZombieBase : MonoBehaviour
{
	public enum State
	{
		WAIT,	//대기
		MOVE,	//이동
		REMOVE	//퇴장
	}
	/// <summary>
	/// Holds the enabled instances only: OnEnable adds each one and OnDisable removes it.
	/// </summary>
	public static List<ZombieBase> zombieList = new List<ZombieBase>();
	/// <summary>
	/// Filled by FixedUpdate_Move with zombies that reached the spawn line while isCollisioned was
	/// still false.
	/// </summary>
	public static List<ZombieBase> notCollisionedZombieList = new List<ZombieBase>();

	/// <summary>
	/// Both color pairs are indexed by packageData.fieldType, so fieldType must be 0 or 1.
	/// </summary>
	protected static Color[] _footprintColor_Green =
	new Color[] {new Color32(100, 255, 100, 200)
	, new Color32(60, 140, 60, 200)};
	protected static Color[] _footprintColor_Red =
		new Color[] {new Color32(200, 0, 0, 200)
	, new Color32(150, 5, 0, 200)};
	
	public int id { get; protected set; }
	public Rigidbody2D rigidbody2D { get; protected set; }
	public SpriteRenderer spriteRenderer;
	public Animator animator { get; protected set; }
	public ParticleSystem footprintParticle { get; protected set; }
	protected float _bloodFootprintTime = 0;
	protected float _footprintLifeTime = 0;
	public State state { get; protected set; }
	public bool isLeader { get; protected set; }
	public bool isCollisioned { get; protected set; }
	public bool isBloodFootprintMode { get; protected set; }
	protected Vector3 _oldPosition = Vector3.zero;
	protected static int _layerMask = 0;
	public static int layerMask {
		get {
			// 0 marks the mask as not yet built. After that it holds the single bit for the Zombie
			// layer, for example 256 if that layer is 8.
			if (_layerMask == 0) _layerMask = 1 << LayerMask.NameToLayer("Zombie");
			return _layerMask;
		}
	}

	protected virtual void Awake()
	{
		rigidbody2D = GetComponent<Rigidbody2D>();
		animator = GetComponent<Animator>();
		// Each zombie creates its own footprint particle and parents it to itself, so the particle
		// moves with the zombie.
		footprintParticle = GameObjectManager.I.CreateGameObject("Particle", "Particle-Footprint").GetComponent<ParticleSystem>();
		footprintParticle.transform.SetParent(transform);
		footprintParticle.gameObject.SetActive(true);
		// Keeps the prefab's base lifetime, so blood mode can double it and normal mode can
		// restore it.
		_footprintLifeTime = footprintParticle.main.startLifetime.constant;
	}

	protected virtual void OnEnable()
	{
		zombieList.Add(this);
	}

	protected virtual void OnDisable()
	{
		zombieList.Remove(this);
	}

	protected virtual void Update()
	{
		Update_BloodFootprint();
	}

	private void Update_BloodFootprint()
	{
		if (!isBloodFootprintMode) return;
		// Footprints stay red for the first 1 s, then blend to green over 0.5 s. At 1.25 s the
		// ratio is 0.5, halfway. From 1.5 s the ratio reaches 1, and SetBloodFootprintMode(false)
		// resets the color and lifetime.
		float blood_red_time = 1.0f;
		_bloodFootprintTime += Time.deltaTime;
		if (_bloodFootprintTime >= blood_red_time) {
			float ratio = (_bloodFootprintTime - blood_red_time) / 0.5f;
			if (ratio < 1.0f) {
				var main = footprintParticle.main;
				main.startColor = new ParticleSystem.MinMaxGradient(Color.Lerp(_footprintColor_Red[InGameManager.I.packageData.fieldType], _footprintColor_Green[InGameManager.I.packageData.fieldType], ratio));
			}
			else
				SetBloodFootprintMode(false);
		}
	}

	protected virtual void FixedUpdate()
	{
		FixedUpdate_Move();
	}

	private void FixedUpdate_Move()
	{
		if (state != State.MOVE) return;

		transform.up = rigidbody2D.velocity.normalized;
		var main = footprintParticle.main;
		// Rotates footprints to match the heading. The angle from up is multiplied by 1 when
		// facing right (x > 0) and by -1 otherwise, then converted to radians.
		main.startRotation = new ParticleSystem.MinMaxCurve(Mathf.Deg2Rad * Util.ContAngle(Vector3.up, transform.up) * (transform.up.x > 0 ? 1 : -1));

		// Crossing below the spawn line's y snaps the zombie back onto that line before it is
		// stopped or removed.
		if (transform.localPosition.y < InGameManager.I.zombieCreateLocalPos.y) {
			transform.localPosition = new Vector3(transform.localPosition.x, InGameManager.I.zombieCreateLocalPos.y, transform.localPosition.z);
			if (isLeader) {
				// Each zombie is added here at most once, because Stop or Remove below leaves
				// MOVE, and this method returns early in any other state.
				if (!isCollisioned)
					notCollisionedZombieList.Add(this);
				Stop();
				// The leader's landing x becomes the next spawn position.
				InGameManager.I.nextZombieCreateLocalPos = new Vector3(transform.localPosition.x, InGameManager.I.zombieCreateLocalPos.y, 0);
				SetBloodFootprintMode(false);
			}
			else {
				if (!isCollisioned)
					notCollisionedZombieList.Add(this);
				Remove();
			}
		}
	}

	private void FixedUpdate_CreateFootprint()
	{
		if (UserInfoManager.fxFlag == 0) return;
		if (rigidbody2D.velocity == Vector2.zero) return;

		Ray2D ray = new Ray2D(transform.position, -rigidbody2D.velocity.normalized);
		RaycastHit2D[] hits =
			Physics2D.RaycastAll(ray.origin, ray.direction, 100f, layerMask);
		if (hits.Length > 1)
			EnableFootprintParticle(false);
		else
			EnableFootprintParticle(true);
	}

	private void OnCollisionEnter2D(Collision2D collision2d_)
	{
		if (state != State.MOVE) return;
		if (collision2d_.gameObject.tag == "Block") {
			collision2d_.gameObject.GetComponent<BlockBase>().Damage(gameObject);
			// Called on every Block hit, like the Swat hit in OnTriggerEnter2D.
			InGameManager.I.InitCurrentStageEndTime();
			isCollisioned = true;
		}
	}

	private void OnCollisionExit2D(Collision2D collision2d_)
	{
		if (state != State.MOVE) return;
		if (collision2d_.gameObject.tag == "Block") {
			if (rigidbody2D.velocity == Vector2.zero) return;

			float angle_limit = 10f;
			// The angle between the velocity and its own horizontal part, that is, how far it is
			// from horizontal.
			float angle = Util.ContAngle(new Vector2(rigidbody2D.velocity.x, 0), rigidbody2D.velocity);
			// Velocities within 10 degrees of horizontal are rewritten to a fixed angle with the
			// same speed. For (5, 0.5) the angle is about 5.7, new_angle stays 80, and the speed
			// remains about 5.02. Negative y turns 80 into 100, and negative x negates the result.
			if (angle < angle_limit) {
				float new_angle = 90 - angle_limit;
				if (rigidbody2D.velocity.y < 0) new_angle = 180 - new_angle;
				if (rigidbody2D.velocity.x < 0) new_angle *= -1;
				float distance = Vector2.Distance(Vector2.zero, rigidbody2D.velocity);
				rigidbody2D.velocity = Util.Vector2FromAngle(new_angle) * distance;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collider2d_)
	{
		if (state != State.MOVE) return;
		if (collider2d_.gameObject.tag == "Swat") {
			collider2d_.gameObject.GetComponent<SwatBase>().Damage();
			InGameManager.I.InitCurrentStageEndTime();
			isCollisioned = true;
		} else if (collider2d_.gameObject.tag == "Blood") {
			SetBloodFootprintMode(true);
		}
	}

	public void Init(int id_, bool is_leader)
	{
		id = id_;
		isLeader = is_leader;
		isCollisioned = false;
		transform.up = Vector2.up;
		// Kinematic, asleep and at zero velocity, so the zombie stays where it was placed until
		// Move releases it.
		rigidbody2D.isKinematic = true;
		rigidbody2D.Sleep();
		rigidbody2D.velocity = Vector2.zero;
		_oldPosition = transform.position;
		EnableFootprintParticle(UserInfoManager.fxFlag == 1);
		SetBloodFootprintMode(false);
		gameObject.SetActive(true);
		// Each id has its own animator controller, for example id 3 loads Zombie_3.
		animator.runtimeAnimatorController = ResourceManager.I.LoadObject<RuntimeAnimatorController>(string.Format("Animations/InGame/Zombie/Zombie_{0}", id));
		animator.Play("Create", 0, 0f);
		// A leader's object name has "Zombie" replaced by "Leader", so "Zombie(Clone)" becomes
		// "Leader(Clone)".
		if (isLeader)
			name = name.Replace("Zombie", "Leader");
		SetState(State.WAIT);
	}

	public void Move(Vector2 move_force)
	{
		// The body must be non-kinematic before AddForce, because kinematic bodies ignore forces.
		rigidbody2D.isKinematic = false;
		rigidbody2D.WakeUp();
		rigidbody2D.AddForce(move_force, ForceMode2D.Impulse);
		animator.Play("Move", 0, 0f);
		SetState(State.MOVE);
	}

	public void Stop()
	{
		transform.up = Vector2.up;
		rigidbody2D.isKinematic = true;
		rigidbody2D.Sleep();
		rigidbody2D.velocity = Vector2.zero;
		animator.Play("Idle", 0, 0f);
		SetState(State.WAIT);
	}

	public void Remove()
	{
		// The body is frozen but the object stays active; OnRemoveAnimationEnd deactivates it,
		// which also takes it out of zombieList through OnDisable.
		rigidbody2D.isKinematic = true;
		rigidbody2D.Sleep();
		rigidbody2D.velocity = Vector2.zero;
		animator.Play("Remove", 0, 0f);
		SetState(State.REMOVE);
	}

	private void OnRemoveAnimationEnd()
	{
		gameObject.SetActive(false);
	}

	public void EnableFootprintParticle(bool enable_)
	{
		var emission = footprintParticle.emission;
		emission.enabled = enable_;
	}

	public void SetBloodFootprintMode(bool blood_footprint_mode)
	{
		isBloodFootprintMode = blood_footprint_mode;
		// Resets the timer, so each Blood contact restarts the full red period.
		_bloodFootprintTime = 0;
		var main = footprintParticle.main;
		if (isBloodFootprintMode) {
			main.startColor = new ParticleSystem.MinMaxGradient(_footprintColor_Red[InGameManager.I.packageData.fieldType]);
			// Blood footprints last twice the base lifetime and normal ones the base lifetime,
			// both tinted for the current fieldType.
			main.startLifetime = _footprintLifeTime * 2;
		} else {
			main.startColor = new ParticleSystem.MinMaxGradient(_footprintColor_Green[InGameManager.I.packageData.fieldType]);
			main.startLifetime = _footprintLifeTime;
		}
	}

	private void SetState(State state_)
	{
		state = state_;
	}
}
