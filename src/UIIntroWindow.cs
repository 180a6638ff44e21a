/*
 * Multi-page intro laid out as a horizontal strip under pageRoot. Enabling resets to page 1 and
 * starts one coroutine per page, which loads that page's prefab after a staggered delay. Next
 * slides the strip one page at a time and closes the window from the last page. Closing scales the
 * animated objects out. On the first close it also records that the intro was seen and grants 100
 * gold with a notification. DisableEnd destroys the created pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Evdanix;

public class UIIntroWindow : UIObjectBase
{
	public Transform pageRoot;
	public int pageCount;
	/// <summary>
	/// Page n sits at x = (n-1) * pageInterval. With 550, page 3 is at 1100, and showing it moves
	/// pageRoot to -1100.
	/// </summary>
	public int pageInterval = 550;
	public int currentPage { get; private set; }
	public Button nextButton;
	public Button skipButton;
	[HideInInspector]public List<GameObject> pageList = new List<GameObject>();

	protected override void DisableEnd()
	{
		base.DisableEnd();
		for (int i = 0; i < pageList.Count; i++) {
			GameObject page = pageList[i];
			Destroy(page);
		}
		pageList.Clear();
	}
	
	public override void Enable(bool enable_)
	{
		base.Enable(enable_);
		if (isEnable) {
			currentPage = 1;
			pageRoot.localPosition = Vector3.zero;
			nextButton.GetComponent<MultipleImage>().SetImage(1);
			// Skip appears only after the intro has been seen once, so the first viewing must go
			// through every page.
			skipButton.gameObject.SetActive(UserInfoManager.showIntroFlag == 1);
			// Page i+1 waits i * 0.2 s: with 4 pages the delays are 0, 0.2, 0.4 and 0.6 s.
			for (int i = 0; i < pageCount; i++)
				StartCoroutine(CreatePage(i + 1, i * 0.2f));
		} else {
			for (int i = 0; i < animationObjectList.Count; i++) {
				animationObjectList[i].transform.DOScale(Vector3.zero, 0.2f)
					.SetEase(Ease.InBack).SetUpdate(true);
			}
			// The flag is set and saved before gold is granted, so the 100-gold bonus and its
			// notification happen only on the first close.
			if (UserInfoManager.showIntroFlag == 0) {
				UserInfoManager.showIntroFlag = 1;
				UserInfoManager.SaveSystem();
				UserInfoManager.gold += 100;
				UserInfoManager.SaveUserInfo();
				GameObjectRegistManager.I.GetGameObject("UINotificationMessage").GetComponent<UINotificationMessage>().Enable(true, string.Format(TableManager.stringTable.list.dic["GetGold"].text, 100));
				GameSoundManager.I.PlaySound("FX", "FX_AddGold");
			}
		}
	}

	private IEnumerator CreatePage(int page_, float delay_time)
	{
		// Real-time wait, so pages still appear when Time.timeScale is 0, as the SetUpdate(true)
		// tweens also ignore time scale.
		yield return new WaitForSecondsRealtime(delay_time);
		CreatePage(page_);
	}

	private void CreatePage(int page_)
	{
		// {0:00} pads to two digits, so page 3 loads UIIntro-Page03. A missing prefab is skipped
		// and leaves a gap at its slot.
		GameObject prefab = Resources.Load<GameObject>(string.Format("Prefabs/Intro/UIIntro-Page{0:00}", page_));
		if (prefab != null) {
			GameObject page = Instantiate(prefab);
			page.transform.SetParent(pageRoot);
			page.transform.localScale = Vector3.one;
			page.transform.localPosition = new Vector3((page_ - 1) * pageInterval, 0, 0);
			pageList.Add(page);
		}
	}

	protected override void OnEscapeKeyClick()
	{
		if (!isEnableSelectable) return;
		// Escape does nothing until the intro has been seen once, matching the hidden skip button.
		if (UserInfoManager.showIntroFlag == 0) return;
		OnSkipButtonClick();
	}

	public void OnNextButtonClick()
	{
		if (currentPage < pageCount) {
			currentPage++;
			// Next stays disabled until the slide finishes, so rapid clicks cannot advance
			// currentPage during the tween.
			nextButton.interactable = false;
			nextButton.transform.parent.DOScale(Vector3.zero, 0.2f)
					.SetEase(Ease.InBack).SetUpdate(true);
			// Slides left so the current page lands at x 0; for page 2 with 550 the target is
			// -550.
			pageRoot.DOLocalMoveX(-(currentPage - 1) * pageInterval, 0.5f).OnComplete(() => {
				nextButton.interactable = true;
				// On the last page the button switches to image 0, and its next click goes to the
				// else branch and closes the window.
				if (currentPage == pageCount)
					nextButton.GetComponent<MultipleImage>().SetImage(0);
				// Adds one to each axis, growing the button's parent from the zero scale set
				// above; on completion the scale is forced to exactly one.
				nextButton.transform.parent.DOBlendableScaleBy(Vector3.one, 0.3f)
					.SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() => {
					nextButton.transform.parent.localScale = Vector3.one;
				});
			});
		} else {
			Enable(false);		
		}
	}

	public void OnSkipButtonClick()
	{
		Enable(false);
	}
}
