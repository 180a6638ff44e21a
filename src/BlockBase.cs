/*
 * Drives one destructible block: it appears with a create animation, waits, slides down on request
 * and loses one hp per hit. Every active block sits in the shared blockList, which IsWaitAll scans
 * to tell whether all blocks have settled and SplashDamage scans for neighbours. At zero hp the
 * block deactivates, spawns explosion effects and, 0.2 seconds later, damages waiting blocks
 * within 100 units, which can chain into further removals.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Evdanix;

public class BlockBase : MonoBehaviour
{
	public enum State
	{
		CREATE,
		WAIT,
		MOVE,
		REMOVE,
	}

	public const float moveTime = 0.5f;

	/// <summary>
	/// OnEnable and OnDisable keep this in step, so it holds only active blocks.
	/// </summary>
	public static List<BlockBase> blockList = new List<BlockBase>();

	public Transform pivot;
	public Rigidbody2D rigidbody2D { get; protected set; }
	public Animator animator { get; protected set; }

	public MultipleSprite sprite;
	public SpriteRenderer damageEffect;
	public NumberText hpText;

	public State state { get; protected set; }
	public int id { get; protected set; }
	public int hp { get; protected set; }
	public int lineIndex { get; protected set; }

	protected int _step;
	protected float _stepTime;
	protected float _currentMoveTime;

	protected virtual void Awake()
	{
		rigidbody2D = GetComponent<Rigidbody2D>();
		animator = GetComponent<Animator>();
	}

	protected void OnEnable()
	{
		blockList.Add(this);
	}

	protected void OnDisable()
	{
		blockList.Remove(this);
	}

	public void Init(int id_, int hp_, int line_index)
	{
		gameObject.SetActive(true);

		id = id_;
		SetHp(hp_);
		lineIndex = line_index;
		sprite.SetSprite(id);
		damageEffect.sprite = sprite.spriteRenderer.sprite;

		animator.Play("Create", 0, 0);

		// Stays CREATE until OnCreateAnimationEnd sets WAIT; until then the block takes no splash
		// damage and keeps IsWaitAll false.
		SetState(State.CREATE);
	}

	public void Move()
	{
		SetState(State.MOVE);

		_currentMoveTime = 0;
		// Always 60 units straight down from the current position, over moveTime seconds.
		StartCoroutine(Move(transform.position, transform.position + new Vector3(0, -60, 0)));
	}

	private IEnumerator Move(Vector3 start_pos, Vector3 end_pos)
	{
		for (; ; )
		{
			// Any other state change ends the slide wherever the block is.
			if (state != State.MOVE)
			{
				break;
			}

			_currentMoveTime += Time.deltaTime;
			float t = _currentMoveTime / moveTime;

			if (t < 1.0f)
			{
				// Squaring t makes the slide start slow and speed up: at 0.25 s t is 0.5, so the
				// block has covered a quarter of the 60 units, 15 units.
				transform.position = Vector3.Lerp(start_pos, end_pos, t * t);
			}
			else
			{
				transform.position = end_pos;
				SetState(State.WAIT);
			}
			yield return null;
		}
	}

	public void Damage(GameObject attacker_)
	{
		SetHp(hp - 1);

		if (hp <= 0)
		{
			Remove();
		}
		else
		{
			damageEffect.gameObject.SetActive(true);

			// While a punch is still playing on the pivot, later hits start no new one.
			if (!DOTween.IsTweening(pivot))
			{
				Vector3 dir = (transform.position - attacker_.transform.position).normalized;
				pivot.DOPunchPosition(dir * 5, 0.5f, 10, 1);
			}

			GameSoundManager.I.PlaySound("FX", "FX_BlockDamage");
		}
	}

	private void Remove()
	{
		gameObject.SetActive(false);

		Invoke("SplashDamage", 0.2f);

		GameObject explosion = GameObjectManager.I.CreateGameObject("Effect", "BlockExplosion");
		explosion.transform.SetParent(InGameManager.I.effectRoot);
		explosion.transform.position = transform.position;
		explosion.SetActive(true);

		GameObject soot = GameObjectManager.I.CreateGameObject("Effect", "ExplosionSoot");
		soot.transform.SetParent(InGameManager.I.effectRoot);
		soot.transform.position = transform.position;
		soot.SetActive(true);

		GameSoundManager.I.PlaySound("FX", "FX_BlockRemove");

		// Only blocks with id 500 give gold: one unit each to the saved total, the per-run count
		// and the on-screen gold display.
		if (id == 500)
		{
			GameObject uiAddGold = GameObjectManager.I.CreateGameObject("UI", "UIGoldAddEffect");
			uiAddGold.transform.SetParent(InGameUIManager.I.effectRoot);
			uiAddGold.transform.position = transform.position;
			uiAddGold.SetActive(true);

			UserInfoManager.gold += 1;
			InGameManager.I.SetGetGold(InGameManager.I.getGold + 1);
			InGameUIManager.I.gameWindow.SetGold(UserInfoManager.gold);
			GameSoundManager.I.PlaySound("FX", "FX_AddGold");
		}
	}

	private void SplashDamage()
	{
		// Backwards, so a neighbour that a hit removes from the list skips none of the rest.
		for (int i = blockList.Count - 1; i >= 0; i--)
		{
			BlockBase blockBase = blockList[i];
			if (blockBase == this)
			{
				continue;
			}

			// Blocks still being created or sliding take no splash damage.
			if (blockBase.state != State.WAIT)
			{
				continue;
			}

			if (Vector3.Distance(blockBase.transform.position, transform.position) >= 100f)
			{
				continue;
			}

			blockBase.Damage(gameObject);
		}
	}

	private void OnCreateAnimationEnd()
	{
		SetState(State.WAIT);
	}

	public void SetHp(int hp_)
	{
		hp = hp_;

		hpText.SetNumber(hp);
		// The tint runs from white toward red as hp falls below the stage number: hp 5 on stage 10
		// gives green and blue of 0.5.
		float grayColor = (float)hp / InGameManager.I.stage;
		Color c = new Color(1.0f, grayColor, grayColor, 1.0f);
		hpText.SetColor(c);
	}

	private void SetState(State state_)
	{
		state = state_;
		// Every state change resets the step counter and its timer.
		SetStep(0);
	}

	private void SetStep(int step_)
	{
		_step = step_;
		_stepTime = 0;
	}

	private void CreateDustCircleParticle()
	{
		GameObject particle = GameObjectManager.I.CreateGameObject("Particle", "Particle-DustCircle");
		particle.transform.SetParent(InGameManager.I.effectRoot);
		particle.transform.position = transform.position;
		particle.SetActive(true);

		GameSoundManager.I.PlaySound("FX", "FX_BlockCreate");
	}

	public static bool IsWaitAll()
	{
		// An empty list counts as all waiting and gives true.
		for (int i = 0; i < blockList.Count; i++)
		{
			BlockBase blockBase = blockList[i];

			if (blockBase.state != State.WAIT)
			{
				return false;
			}
		}

		return true;
	}
}
