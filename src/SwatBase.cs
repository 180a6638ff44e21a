/*
 * Drives a unit on one line through the states CREATE, WAIT, MOVE, then ESCAPE or ZOMBIE, and
 * finally REMOVE. Init starts it in CREATE. Move slides it down 60 units, and on arrival it
 * escapes if its local y is at most 30, otherwise it waits again. Damage turns it into a zombie
 * that sinks until it reaches InGameManager's zombieCreateLocalPos.y; Remove then adds one to the
 * created-zombie count. The static swatList follows each instance's enabled state, and the static
 * IsWaitAll and EnablePointEffects read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evdanix;

public class SwatBase : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance. Entries are added in OnEnable and removed in OnDisable, so
    /// deactivating a unit takes it out of the list.
    /// </summary>
    public static List<SwatBase> swatList = new List<SwatBase>();

    public enum State
    {
        CREATE = 0,
        WAIT,
        MOVE,
        ESCAPE,
        ZOMBIE,
        REMOVE
    }

    //----------------------

    public SpriteRenderer pointEffect;

    //----------------------

    public Rigidbody2D rigidbody2D { get; protected set; }

    public Collider2D collider2D { get; protected set; }

    public Animator animator { get; protected set; }

    public State state { get; protected set; }

    public int lineIndex { get; protected set; }

    //--------------------------

    protected float _currentMoveTime;
    /// <summary>
    /// Elapsed time of the current pulse of pointEffect; it resets to 0 once it passes one second.
    /// </summary>
    protected float _pointEffectAnimationTime;

    //-------------------------

    public const float moveTime = 0.5f;

    /// <summary>
    /// Local-space units per second that a zombie sinks; at 60 fps that is about 5 units per frame.
    /// </summary>
    public const float zombieSpeed = 300f;

    //-----------------------------

    protected virtual void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        collider2D = GetComponent<Collider2D>();
        animator = GetComponent<Animator>();
    }

    protected void OnEnable()
    {
        swatList.Add(this);
    }

    protected void OnDisable()
    {
        swatList.Remove(this);
    }

    protected void Update()
    {
        Update_PointEffectAnimation();
    }

    /// <summary>
    /// Pulses alpha from 0.6 down to 0.3 over the first half second, then back up to 0.6. For
    /// example, an elapsed time of 0.25 gives t = 0.25 and a lerp factor of 0.5, so alpha is 0.45.
    /// It runs every frame even while pointEffect is hidden.
    /// </summary>
    protected void Update_PointEffectAnimation()
    {
        _pointEffectAnimationTime += Time.deltaTime;

        var start_color = new Color(1f, 1f, 1f, 0.3f);
        var end_color = new Color(1f, 1f, 1f, 0.6f);
        var time = 1.0f;

        var t = _pointEffectAnimationTime / time;
        if (t < 0.5f)
        {
            pointEffect.color = Color.Lerp(end_color, start_color, t / 0.5f);
        }
        else if (t < 1.0f)
        {
            pointEffect.color = Color.Lerp(start_color, end_color, (t - 0.5f) / 0.5f);
        }
        else
        {
            pointEffect.color = end_color;
            // Resetting to 0 drops any overshoot past 1.0, so each cycle starts exactly at alpha
            // 0.6.
            _pointEffectAnimationTime = 0f;
        }
    }

    public void Init(int line_index) 
    {
        // Activating first runs OnEnable, which adds this unit to swatList before its state is
        // set.
        gameObject.SetActive(true);

        pointEffect.gameObject.SetActive(false);
        lineIndex = line_index;
        animator.Play("Create", 0, 0.0f);
        // The collider is not touched here; it is enabled only when OnCreateAnimationEnd runs.
        SetState(State.CREATE);
    }

    public void Move()
    {
        // The collider stays off for the whole move and is turned back on only if the unit lands
        // back in WAIT.
        collider2D.enabled = false;
        pointEffect.gameObject.SetActive(false);
        animator.Play("Move", 0, 0.0f);
        SetState(State.MOVE);

        _currentMoveTime = 0.0f;
        // The target is 60 units lower in world space, measured from the current position.
        StartCoroutine(Move(transform.position, transform.position + new Vector3(0.0f, -60.0f, 0.0f)));
    }

    /// <summary>
    /// Runs only while state stays MOVE. Progress is squared, so it eases in: at 0.25 s, t = 0.5
    /// and the unit has covered a quarter of the distance. On arrival the state changes, so the
    /// loop ends after that frame's yield.
    /// </summary>
    IEnumerator Move(Vector3 start_pos, Vector3 end_pos)
    {
        while (state == State.MOVE)
        {
            _currentMoveTime += Time.deltaTime;
            var t = _currentMoveTime / moveTime;
            if (t < 1.0f)
            {
                transform.position = Vector3.Lerp(start_pos, end_pos, t * t);
            }
            else
            {
                transform.position = end_pos;

                // The escape test reads local y, while the movement above works in world
                // positions.
                if (transform.localPosition.y <= 30f)
                {
                    animator.Play("Escape", 0, 0.0f);
                    SetState(State.ESCAPE);
                }
                else
                {
                    collider2D.enabled = true;

                    animator.Play("Idle", 0, 0.0f);
                    SetState(State.WAIT);
                }
            }
            yield return null;
        }
    }

    public void Damage()
    {
        collider2D.enabled = false;
        pointEffect.gameObject.SetActive(false);
        animator.Play("Zombie", 0, 0.0f);

        // StartCoroutine runs the coroutine up to its first wait, so SetState can follow it. The
        // state check only happens after the 0.3 s delay.
        StartCoroutine(Zombie(0.3f));
        SetState(State.ZOMBIE);

        //---------------

        var particle = GameObjectManager.I.CreateGameObject("Particle", "Particle-Blood");
        particle.transform.SetParent(InGameManager.I.effectRoot);
        particle.transform.position = transform.position;
        particle.SetActive(true);

        var effect = GameObjectManager.I.CreateGameObject("Effect", "BloodEffect");
        effect.transform.SetParent(InGameManager.I.effectRoot);
        effect.transform.position = transform.position;
        effect.SetActive(true);

        GameSoundManager.I.PlaySound("FX", "FX_SwatDamage");
    }

    IEnumerator Zombie(float start_time)
    {
        // This is scaled time, so the delay stretches or stops with Time.timeScale.
        yield return new WaitForSeconds(start_time);

        while (state == State.ZOMBIE)
        {
            float moveDistance = zombieSpeed * Time.deltaTime;

            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - moveDistance, transform.localPosition.z);

            // The unit is clamped to the zombie spawn height and removed. Remove sets REMOVE,
            // which ends this loop.
            if (transform.localPosition.y < InGameManager.I.zombieCreateLocalPos.y)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, InGameManager.I.zombieCreateLocalPos.y, transform.localPosition.z);
                Remove();
            }
            yield return null;
        }
    }

    private void Remove()
    {
        animator.Play("Remove", 0, 0.0f);
        SetState(State.REMOVE);

        //----------

        InGameManager.I.SetCreateZombieCount(InGameManager.I.createZombieCount + 1);

        var effect = GameObjectManager.I.CreateGameObject("UI", "UIZombieAddEffect");
        effect.transform.SetParent(InGameUIManager.I.effectRoot);
        effect.transform.position = transform.position;
        effect.SetActive(true);

        GameSoundManager.I.PlaySound("FX", "FX_AddZombie");
    }

    /// <summary>
    /// Re-enables the collider disabled by Move or Damage and returns the unit to WAIT.
    /// </summary>
    private void OnCreateAnimationEnd()
    {
        collider2D.enabled = true;
        SetState(State.WAIT);
    }

    private void OnEscapeAnimationEnd()
    {
        // Deactivation triggers OnDisable, which removes the unit from swatList.
        gameObject.SetActive(false);
    }

    private void OnRemoveAnimationEnd()
    {
        gameObject.SetActive(false);
    }

    private void SetState(State state_)
    {
        state = state_;
    }

    public void EnablePointEffect()
    {
        pointEffect.gameObject.SetActive(true);

        _pointEffectAnimationTime = 0f;
    }

    /// <summary>
    /// Walks swatList in order and stops at the first unit that is not in WAIT, so units after it
    /// stay unlit.
    /// </summary>
    public static void EnablePointEffects()
    {
        for (int i = 0; i < swatList.Count; i++)
        {
            var swat = swatList[i];
            if (swat.state != State.WAIT) break;

            swat.EnablePointEffect();
        }
    }

    /// <summary>
    /// True only when every registered unit is in WAIT; an empty list also gives true.
    /// </summary>
    public static bool IsWaitAll()
    {
        for (int i = 0; i < swatList.Count; i++)
        {
            var swat = swatList[i];
            if (swat.state != State.WAIT) return false;
        }
        return true;
    }
}
