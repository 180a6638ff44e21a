/*
 * Paged tutorial. Opening it loads page 1's sprite at once and the other pages through coroutines
 * spaced 0.2 s apart in real time, then shows page 1. The previous and next buttons move between
 * pages, cross-fading two images and fading the description text on unscaled time. The first close
 * sets the shown-tutorial flag and saves it. When the disable finishes, every loaded sprite is
 * unloaded and the list is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using Evdanix;

public class UITutorialDialog : UIObjectBase
{
    [HideInInspector]
    public List<Sprite> pageSpriteList = new List<Sprite>();

    public int currentPage { get; private set; }

    public Image currentPageImage;
    public Image nextPageImage;
    public int pageCount;
    public Button prevButton;
    public Button nextButton;
    public Text pageText;
    public Text description;

    protected override void DisableEnd()
    {
        base.DisableEnd();

        for(int i = 0; i < pageSpriteList.Count; i++)
        {
            // Sprites are released only after the closing finishes, so the fade-out can still draw
            // them.
            Resources.UnloadAsset(pageSpriteList[i]);
        }
        pageSpriteList.Clear();
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if(isEnable)
        {
            currentPage = 1;

            // Loaded synchronously so that SetPage(1) just below can read pageSpriteList[0].
            LoadPageSprite(1);
            for(int i = 1; i < pageCount; i++)
            {
                // For example, pageCount 4 loads pages 2, 3 and 4 after 0.2, 0.4 and 0.6 s of real
                // time. Real time keeps loading even when time scale is 0.
                StartCoroutine(LoadPageSprite(i + 1, i * 0.2f));
            }

            SetPage(currentPage, false);

            UpdatePageButton();
        }
        else
        {
            // Only the first close writes and saves the flag; later closes skip the save.
            if(UserInfoManager.showTutorialFlag == 0)
            {
                UserInfoManager.showTutorialFlag = 1;
                UserInfoManager.SaveSystem();
            }
        }
    }

    IEnumerator LoadPageSprite(int page_, float delay_time)
    {
        // WaitForSecondsRealtime is unaffected by Time.timeScale, which the pause and game-over
        // windows set to 0.
        yield return new WaitForSecondsRealtime(delay_time);
        LoadPageSprite(page_);
    }

    private void LoadPageSprite(int page_)
    {
        var curSprite = Resources.Load<Sprite>(string.Format("Textures/Tutorial/img_tutorial_{0:00}", page_));
        pageSpriteList.Add(curSprite);
    }

    protected override void OnEscapeKeyClick()
    {
        if (isEnableSelectable == false) return;

        OnCloseButtonClick();
    }

    public void OnCloseButtonClick()
    {
        Enable(false);
    }

    public void OnPrevButtonClick()
    {
        // Page 1 is the lower bound; pages are numbered from 1.
        if (currentPage <= 1) return;

        currentPage--;
        SetPage(currentPage);

        UpdatePageButton();
    }

    public void OnNextButtonClick()
    {
        // A page whose sprite has not loaded yet is not shown.
        if (currentPage >= pageCount || currentPage >= pageSpriteList.Count) return;

        currentPage++;
        SetPage(currentPage);

        UpdatePageButton();
    }

    /// <summary>
    /// Clamps the page to the range 1 to pageCount, then reads its sprite at index page_ - 1 and
    /// its text from the "TutorialPageNN" string entry.
    /// </summary>
    private void SetPage(int page_, bool fade_ = true)
    {
        if (page_ < 1) page_ = 1;
        if (page_ > pageCount) page_ = pageCount;

        var curSprite = pageSpriteList[page_ - 1];
        var stringId = string.Format("TutorialPage{0:00}", page_);

        if (fade_)
        {
            // SetUpdate(true) runs the fade on unscaled time, so it still plays when time scale is
            // 0. When it finishes, the current image takes the new sprite at full opacity.
            currentPageImage.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                currentPageImage.color = Color.white;
                currentPageImage.sprite = curSprite;
            });

            // The overlay shows the new sprite fading in over the same 0.3 s and is hidden once
            // the current image has taken over.
            nextPageImage.gameObject.SetActive(true);
            nextPageImage.sprite = curSprite;
            nextPageImage.color = new Color(1f, 1f, 1f, 0f);
            nextPageImage.DOFade(1f, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                nextPageImage.gameObject.SetActive(false);
            });

            // The description fades out in 0.15 s, its text is swapped at that point, and it fades
            // back in 0.15 s. The 0.3 s total matches the image fade.
            Sequence sequence = DOTween.Sequence().SetUpdate(true);
            sequence.Append(description.DOFade(0f, 0.15f).OnComplete(() => 
            {
                description.text = TableManager.stringTable.list.dic[stringId].text;
            }));
            sequence.Append(description.DOFade(1f, 0.15f));
        }
        else
        {
            currentPageImage.color = Color.white;
            currentPageImage.sprite = curSprite;

            nextPageImage.gameObject.SetActive(false);

            description.color = Color.white;
            description.text = TableManager.stringTable.list.dic[stringId].text;
        }

        // Uses currentPage rather than the clamped page_, so the label reads, for example, "2/5".
        pageText.text = string.Format("{0}/{1}", currentPage, pageCount);
    }

    /// <summary>
    /// The previous button is disabled on page 1 and the next button on the last page; every other
    /// page enables both.
    /// </summary>
    private void UpdatePageButton()
    {
        if (currentPage <= 1)
            prevButton.interactable = false;
        else
            prevButton.interactable = true;

        if (currentPage >= pageCount)
            nextButton.interactable = false;
        else
            nextButton.interactable = true;
    }
}
