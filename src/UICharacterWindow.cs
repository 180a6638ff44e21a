/*
 * Runs the package-card selection window. On open it sizes the scroll content for a three-column
 * grid, scrolls to the user's current package and spawns one UIPackageCard per package table row.
 * Scrolling calls CheckPackageCard, which turns cards on only while they overlap the viewport.
 * Card clicks come back through SelectPackageCard, which either switches the equipped package or,
 * with enough gold, scrolls to the card, plays an open effect and only then spends the gold. Cards
 * are destroyed on close and on disable, and the gold label is polled from UserInfoManager every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Evdanix;

public class UICharacterWindow : UIObjectBase
{
	public UIPackageCard packageCardPrefab;
	public ScrollRect scrollRect;
	public Image bgImage;
	public Text goldText;

	/// <summary>
	/// Last gold value shown; Update compares against it so the label is rebuilt only on change.
	/// </summary>
	private int _gold = 0;
	private System.Action playButtonAction = null;

	/// <summary>
	/// Cards keyed by package id, filled by CreatePackageCard and emptied whenever the window
	/// closes or is disabled.
	/// </summary>
	public Dictionary<int, UIPackageCard> packageCardDic = new Dictionary<int, UIPackageCard>();

	private void Start()
	{
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		foreach(var data in packageCardDic)
		{
			GameObject.Destroy(data.Value.gameObject);
		}
		packageCardDic.Clear();

		// Asks Unity to release assets that are no longer referenced now that the cards are gone.
		Resources.UnloadUnusedAssets();
	}

	protected override void Update()
	{
		base.Update();

		if (_gold != UserInfoManager.gold)
		{
			SetGold(UserInfoManager.gold);
		}
	}

	/// <summary>
	/// Replaces the base behaviour of deactivating the object, so hiding is left to CloseWindow
	/// after its shrink tween.
	/// </summary>
	protected override void DisableEnd()
	{
	}

	public override void Enable(bool enable_)
	{
		// The single-argument form opens without a play-button action.
		Enable(enable_, null);
	}

	public void Enable(bool enable_, System.Action play_button_action)
	{
		base.Enable(enable_);

        if (isEnable)
        {
            SetGold(UserInfoManager.gold);
			playButtonAction = play_button_action;

			// set content size
			GridLayoutGroup group = scrollRect.content.GetComponent<GridLayoutGroup>();
			// Rows are the card count divided by three, plus one. Seven packages give 1+7/3 = 3
			// rows, and six also give 3, leaving an empty row. Height is the row count times cell
			// height plus spacing.
			int content_lines = 1 + (TableManager.packageTable.list.list.Count / 3);
			float content_height = content_lines * (group.cellSize.y + group.spacing.y);
			scrollRect.content.sizeDelta = new Vector2(0.0f, content_height);

            // scroll rect to user package id
            StartCoroutine(SetScrollRectPos(UserInfoManager.packageId));

            // Create Package Card
            StartCoroutine(CreatePackageCard());
        }
        else
        {
            StartCoroutine(CloseWindow());
        }
	}

    private IEnumerator CloseWindow()
    {
		// SetUpdate(true) makes these tweens ignore timeScale. The 0.3 s realtime wait outlasts
		// the 0.2 s shrink before the cards are destroyed and the window is deactivated.
		for (int i = 0; i < this.animationObjectList.Count; ++i)
		{
			this.animationObjectList[i].transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).SetUpdate(true);
		}

		foreach (var data in this.packageCardDic)
		{
			if (data.Value.gameObject.activeSelf)
			{
				data.Value.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).SetUpdate(true);
			}
		}

		yield return new WaitForSecondsRealtime(0.3f);

		foreach (var data in this.packageCardDic)
        {
            GameObject.Destroy(data.Value.gameObject);
        }
        this.packageCardDic.Clear();

        this.gameObject.SetActive(false);
    }

	/// <summary>
	/// Hooked to scroll movement to re-evaluate which cards are visible.
	/// </summary>
	public void OnValueChanged(Vector2 pos_)
	{
		CheckPackageCard();
	}

	protected override void OnEscapeKeyClick()
	{
		// Ignores Escape while the window's selectables are disabled.
		if (!isEnableSelectable)
		{
			return;
		}

		OnCloseButtonClick();
	}

	public void OnCloseButtonClick()
	{
		Enable(false);
	}

	public void OnPlayButtonClick()
	{
		if(playButtonAction != null)
		{
			playButtonAction();
		}
	}

	public override void EnableSelectable(bool enable_, bool includeInactive_ = false)
    {
        base.EnableSelectable(enable_, includeInactive_);

        // Also locks scroll dragging while the controls are off.
        scrollRect.vertical = enable_;
	}

	private void CheckPackageCard()
	{
		RectTransform rt = scrollRect.GetComponent<RectTransform>();
		// Only vertical extents matter: both rects start at x 0, and y is the centre's world y
		// minus half the height. A card overlapping the scroll view's band is enabled and the
		// others are disabled, so off-screen cards keep their pivot hidden.
		Rect scroll_rect = new Rect(0, rt.position.y - rt.sizeDelta.y/2.0f, rt.sizeDelta.x, rt.sizeDelta.y);

		foreach (var data in packageCardDic)
		{
			RectTransform rt2 = data.Value.GetComponent<RectTransform>();
			Rect rect = new Rect(0, rt2.position.y - rt2.sizeDelta.y / 2.0f, rt2.sizeDelta.x, rt2.sizeDelta.y);
			bool contain = scroll_rect.Overlaps(rect);

			if (data.Value.isEnable != contain)
			{
				data.Value.Enable(contain);
			}
		}
	}

	private IEnumerator CreatePackageCard()
	{
		for (int i = 0; i < TableManager.packageTable.list.list.Count; ++i)
		{
			PackageTable.PackageData package_data = TableManager.packageTable.list.list[i];

			// A value of 1 in packageCardOpenedDic marks the package as bought.
			bool open = (UserInfoManager.packageCardOpenedDic[package_data.id] == 1);
			bool equip = (UserInfoManager.packageId == package_data.id);

			// instantiate
			UIPackageCard package_card = GameObject.Instantiate(packageCardPrefab);
			// The parent is set before Init because Init finds this window through
			// GetComponentInParent.
			package_card.transform.SetParent(scrollRect.content);
			// Starts at zero scale and disabled; the pass after the frame wait decides how each
			// card appears.
			package_card.transform.localScale = Vector3.zero;

			package_card.Init(package_data.id, open ,equip);
			package_card.Enable(false);

			// A duplicate package id would make Dictionary.Add throw.
			packageCardDic.Add(package_data.id, package_card);

			// Stops spawning if the window is no longer enabled.
			if (!isEnable)
			{
				yield break;
			}
		}

		// Waits one frame so the grid layout has placed the new cards before their positions are
		// measured.
		yield return null;

		CheckPackageCard();

		foreach (var data in packageCardDic)
		{
			// Visible cards grow from 0 to 1 one after another, 0.01 s apart. Hidden ones snap to
			// full scale so they look right when scrolled into view.
			if (data.Value.isEnable)
            {
                // scale
				data.Value.transform.DOBlendableScaleBy(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);

				// delay
                yield return new WaitForSecondsRealtime(0.01f);
            }
            else
            {
                // scale
				data.Value.transform.localScale = Vector3.one;
            }
        }
	}

	public void SetBg(int package_id)
	{
		// The background sprite is loaded from Textures/BG using the row's field1Name; package_id
		// must exist in the table.
		PackageTable.PackageData package_data = TableManager.packageTable.list.dic[package_id];

		bgImage.sprite = ResourceManager.I.LoadObject<Sprite>(string.Format("Textures/BG/{0}", package_data.field1Name));
	}

	public void SetGold(int gold_, bool update_all = false)
	{
		_gold = gold_;

		// Rich text: the amount, a small space and a yellow G.
		goldText.text = string.Format("{0}<size=5> </size><color=yellow>G</color>", _gold);
	}

	/// <summary>
	/// Moves verticalNormalizedPosition linearly in unscaled time, then calls complete_action.
	/// Example: going from 1.0 to 0.52 over 0.2 s, at 0.1 s t is 0.5 and the position is 0.76. A
	/// scroll_time of 0 jumps straight to the end.
	/// </summary>
	private IEnumerator SetScrollRectPos(int package_id, float scroll_time = 0.0f, System.Action complete_action = null)
	{
        float start_pos = scrollRect.verticalNormalizedPosition;
        float end_pos = GetScrollRectPos(package_id);
        float move_pos = end_pos - start_pos;

		float current_time = 0;

		if(scroll_time > 0.0f)
		{
	        while (true)
	        {
	            current_time += Time.unscaledDeltaTime;
	            float t = current_time / scroll_time;
	            if (t < 1.0f)
	            {
	                scrollRect.verticalNormalizedPosition = start_pos + move_pos * t;
	            }
	            else
	            {
	                scrollRect.verticalNormalizedPosition = end_pos;
	                break;
	            }

	            yield return null;
	        }
	    }
	    else
	    {
	    	scrollRect.verticalNormalizedPosition = end_pos;
	    }

        if (complete_action != null)
        {
            complete_action();
        }
	}

    /// <summary>
    /// Turns a package id into a normalized scroll position that centres its row; ids start at 1 in
    /// rows of three, so id 7 is row 2. With cell 200, spacing 20, viewport 600 and content 1100:
    /// pos = 2*220 - 300 + 100 = 240, the scrollable height is 500, and the result is 1 - 240/500 =
    /// 0.52. Id 1 gives 1.4, which is clamped to 1, the top.
    /// </summary>
    private float GetScrollRectPos(int package_id)
    {
        GridLayoutGroup group = scrollRect.content.GetComponent<GridLayoutGroup>();
        int scroll_index = (package_id - 1) / 3;
        float line_height = group.cellSize.y + group.spacing.y;
        float scroll_height = scrollRect.GetComponent<RectTransform>().sizeDelta.y;
        float content_height = scrollRect.content.sizeDelta.y - scroll_height;
        float pos = (scroll_index * line_height) - (scroll_height / 2.0f) + (group.cellSize.y / 2.0f);
		return Mathf.Max(0, Mathf.Min(1.0f, 1.0f - (pos / content_height)));
    }
    
    public void SelectPackageCard(UIPackageCard package_card)
	{
		if(package_card.isOpened)
		{
			// The currently equipped card must be in packageCardDic.
			UIPackageCard selectedPackageCard = packageCardDic[UserInfoManager.packageId];
			if(selectedPackageCard != package_card)
			{
				selectedPackageCard.Select(false);
				package_card.Select(true);

				UserInfoManager.packageId = package_card.packageId;
				UserInfoManager.SaveUserInfo();

				// Integer Random.Range excludes its upper bound, so this picks FX_Select1 to
				// FX_Select3.
				GameSoundManager.I.PlaySound("FX", string.Format("FX_Select{0}", Random.Range(1, 4)));	
			}
		}
		else
		{
            PackageTable.PackageData package_data = TableManager.packageTable.list.dic[package_card.packageId];
            if (UserInfoManager.gold >= package_data.price)
            {
                // scroll rect pos
				GameObjectRegistManager.I.GetGameObject("UITouchBlock").SetActive(true);
                StartCoroutine(SetScrollRectPos(package_card.packageId, 0.2f, () =>
                {
                    // open
                    GameObject effect = GameObjectManager.I.CreateGameObject("UI", "UIPackageCardOpenEffect");
					effect.transform.SetParent(transform.parent);
                    effect.GetComponentInChildren<UIPackageCardOpenEffect>().Init(package_card, () =>
                    {
                        // Gold is spent and the card marked opened only when the effect completes,
                        // not when the purchase starts.
                        UserInfoManager.gold -= package_data.price;
                        UserInfoManager.SaveUserInfo();

                        UserInfoManager.packageCardOpenedDic[package_data.id] = 1;
                        UserInfoManager.SavePackageCardOpened();

                        UserInfoManager.ReportAchievement_Zombie();

                        GameSoundManager.I.PlaySound("FX", "FX_Buy");

						GameObjectRegistManager.I.GetGameObject("UITouchBlock").SetActive(false);
                    });
                }));
            }
            else
            {
                // Without enough gold, the popup shows the NotEnoughGold string instead.
                GameObjectRegistManager.I.GetGameObject("UINotificationMessage").GetComponent<UINotificationMessage>().Enable(true, TableManager.stringTable.list.dic["NotEnoughGold"].text);
                GameSoundManager.I.PlaySound("FX", "FX_ButtonClick");
            }
        }
	}
}
