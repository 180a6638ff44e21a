/*
 * Plays a card-opening effect over a package card: Init hides the card and starts the animation,
 * OnPackageCardOpen reveals the card, and OnAnimationEnd deactivates the effect and then runs the
 * optional end action.
 */
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPackageCardOpenEffect : MonoBehaviour
{
	public Image effectImage;

	private UIPackageCard _packageCard;
	private Action _endAction;

	public void Init(UIPackageCard package_card, Action end_action = null)
	{
		gameObject.SetActive(true);

		transform.position = package_card.transform.position;
		_packageCard = package_card;
		_endAction = end_action;

		_packageCard.Hide();
		GetComponent<Animator>().Play("PackgeCardOpen", 0, 0);

		Evdanix.GameSoundManager.I.PlaySound("FX", "FX_PackageCardFlip");
	}

	private void OnPackageCardOpen()
	{
		// Relies on Init having set _packageCard.
		_packageCard.Open(true);
		
		Evdanix.GameSoundManager.I.PlaySound("FX", "FX_PackageCardOpen");
	}

	private void OnAnimationEnd()
	{
		gameObject.SetActive(false);

		if(_endAction != null)
		{
			_endAction();
		}
	}
}
