/*
 * Base for UI windows that open and close either through an Animator state or immediately.
 * Enable(true) activates the object and zeroes the scale of every animation object. It then plays
 * enableAnimationName, or runs EnableStart and EnableEnd at once when no name is set, and closing
 * mirrors this with DisableStart and DisableEnd. EnableStart pops the animation objects in one by
 * one in random order, and the Selectable components stay disabled until EnableEnd. A static
 * counter tracks how many of these objects are active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Evdanix;

public class UIObjectBase : EscapeKeyProcess
{
    public GameObject pivot;
    public GameObject backRect;

    public string enableAnimationName;
    public string disableAnimationName;

    public float animationSelectableStartTime = 0.5f;

    public bool isEnable { get; protected set; }
    public bool isEnableSelectable { get; protected set; }
    public List<GameObject> animationObjectList = new List<GameObject>();
    public Animator animator { get; protected set; }

    /// <summary>
    /// Shared by every subclass; OnEnable raises it and OnDisable lowers it.
    /// </summary>
    public static int enableUIObjectCount { get; protected set; } = 0;

    protected virtual void Awake()
    {
        // Pivot and background start hidden until EnableStart shows them.
        pivot.SetActive(false);
        backRect.SetActive(false);
        animator = GetComponent<Animator>();
    }

    protected virtual void OnEnable()
    {
        ++UIObjectBase.enableUIObjectCount;
    }

    protected virtual void OnDisable()
    {
        --UIObjectBase.enableUIObjectCount;
    }

    protected virtual void EnableStart()
    {
        pivot.SetActive(true);
        backRect.SetActive(true);
        this.EnableSelectable(false);

        // Picks from a copy so removing entries leaves animationObjectList intact. Delays start at
        // animationSelectableStartTime and grow by 0.05 s per object; with the default 0.5 and
        // three objects, they pop at 0.5, 0.55 and 0.6 s in random order.
        List<GameObject> ani_object_list = new List<GameObject>(this.animationObjectList);
        float currentTime = this.animationSelectableStartTime;
        while (ani_object_list.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, ani_object_list.Count);
            StartCoroutine(AnimationObjectDOBlendableScale(ani_object_list[index], currentTime));
            ani_object_list.RemoveAt(index);
            currentTime += 0.05f;
        }
    }

    protected virtual void EnableEnd()
    {
        this.EnableSelectable(true);
    }

    private IEnumerator AnimationObjectDOBlendableScale(GameObject animation_object, float delay_time)
    {
        yield return new WaitForSecondsRealtime(delay_time);
        // Adds one on each axis to the zero scale set in Enable, so the objects finish at scale
        // one.
        animation_object.transform.DOBlendableScaleBy(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    protected virtual void DisableStart()
	{
		this.EnableSelectable(false);
	}

    protected virtual void DisableEnd()
    {
        this.gameObject.SetActive(false);
    }

    protected override void OnEscapeKeyClick()
    {
        
    }

    public virtual void Enable(bool enable_)
    {
        this.isEnable = enable_;

        if (this.isEnable)
        {
        	this.gameObject.SetActive(true);

            for (int i = 0; i < animationObjectList.Count; ++i)
            {
                animationObjectList[i].transform.localScale = Vector3.zero;
            }

            // When an animation name is set, EnableStart and EnableEnd are not called here.
            if (this.enableAnimationName.Length > 0 )
            {
                this.animator.Play(this.enableAnimationName, 0, 0);
            }
            else
            {
                this.EnableStart();
                this.EnableEnd();
            }
        }
        else
        {
            if (this.disableAnimationName.Length > 0)
            {
                this.animator.Play(this.disableAnimationName, 0, 0);
            }
            else
            {
                this.DisableStart();
                this.DisableEnd();
                // Deactivates here as well, so the object is hidden even when a subclass's
                // DisableEnd does nothing.
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toggles enabled on every Selectable in the children, including inactive ones only when
    /// includeInactive_ is true, and records the flag that subclasses check before handling Escape.
    /// </summary>
    public virtual void EnableSelectable(bool enable_,  bool includeInactive_ = false)
    {
        Selectable[] selectables = GetComponentsInChildren<Selectable>(includeInactive_);

        for (int i = 0; i < selectables.Length; ++i)
        {
            selectables[i].enabled = enable_;
        }

        this.isEnableSelectable = enable_;
    }
}
