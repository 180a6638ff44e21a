/*
 * Displays one package as a card: a back showing its price while locked, and a front image with
 * animated zombies once opened. Init loads the card's art from the package table and finds its
 * parent UICharacterWindow. The window then toggles the card's visibility through Enable and
 * receives its clicks through SelectPackageCard. Selecting a card through Select deselects the
 * previously selected card and changes the window background.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Evdanix;

public class UIPackageCard : MonoBehaviour
{
	public RectTransform pivot;
	public MultipleImage back;
	public Image front;
	public Animator leader;
	public Animator[] zombies;
	public GameObject selectMark;
	public Text priceText;

	private UICharacterWindow _characterWindow = null;
	/// <summary>
	/// Shared across all cards; Select uses it to deselect the previous card.
	/// </summary>
	private static UIPackageCard _selectPackageCard = null;

    public int packageId { get; private set; }
    public bool isEnable { get; private set; }
	public bool isOpened { get; private set; }
	public bool isSelected { get; private set; }

	public void Init(int package_id, bool opened_ = false, bool selected_ = false)
	{
		// Must run after the card is parented under the window, or this lookup finds nothing.
		_characterWindow = GetComponentInParent<UICharacterWindow>();

		packageId = package_id;
		isOpened = opened_;
		isSelected = selected_;

		PackageTable.PackageData package_data = TableManager.packageTable.list.dic[packageId];

		// front
		front.sprite = ResourceManager.I.LoadObject<Sprite>(string.Format("Textures/Card/card_{0}", package_data.cardId));

		// back
		back.SetImage(package_data.price);

		// leader
		leader.runtimeAnimatorController = ResourceManager.I.LoadObject<RuntimeAnimatorController>(string.Format("Animations/UI/Zombie/UIZombie_{0}", package_data.leaderId));
        
        // zombie
        for (int i = 0; i < zombies.Length; ++i) 
        {
			zombies[i].runtimeAnimatorController = ResourceManager.I.LoadObject<RuntimeAnimatorController>(string.Format("Animations/UI/Zombie/UIZombie_{0}", package_data.zombieId));
		}

		// price
		priceText.text = string.Format("{0}<size=5> </size><color=yellow>G</color>", package_data.price);
	}

	public void Enable(bool enable_)
	{
		// Re-applies the stored open and selected state each time the card becomes visible, so the
		// face and animations match after scrolling has hidden it.
		isEnable = enable_;

		pivot.gameObject.SetActive(isEnable);

		if (isEnable)
		{
			Open(isOpened);
			Select(isSelected);
		}
	}

	public void Open(bool opened_)
	{
		isOpened = opened_;

		back.gameObject.SetActive(!isOpened);
		front.gameObject.SetActive(isOpened);
	}

	public void Select(bool selected_)
	{
		isSelected = selected_;

		selectMark.SetActive(isSelected);

		// Selecting also deselects the previously selected card and switches the window background
		// to this package.
		if(isSelected)
		{
			if(_selectPackageCard != null && _selectPackageCard != this)
			{
				_selectPackageCard.Select(false);
			}

			_selectPackageCard = this;

			_characterWindow.SetBg(packageId);
		}

        // Animations play only on a visible, opened card: Move when it is selected, Idle
        // otherwise.
        if (isEnable && isOpened)
        {
            if (isSelected)
            {
                leader.Play("Move", 0, 0);
                for (int i = 0; i < zombies.Length; ++i)
                {
					zombies[i].Play("Move", 0, 0);
                }
            }
            else
            {
				leader.Play("Idle", 0, 0);
				for (int i = 0; i < zombies.Length; ++i)
                {
					zombies[i].Play("Idle", 0, 0);
                }
            }
        }
	}

	public void Hide()
	{
		back.gameObject.SetActive(false);
		front.gameObject.SetActive(false);
	}

	public void OnCardClick()
	{
		_characterWindow.SelectPackageCard(this);
	}
}
