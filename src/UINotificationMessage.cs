/*
 * Shows a text popup that hides itself after messageTime seconds of unscaled time. Each
 * Enable(true, message) replaces the text and restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Evdanix;

public class UINotificationMessage : UIObjectBase
{
	public Text messageText;

	private float currentTime = 0;
	public float messageTime = 1.0f;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		if (isEnable)
		{
			// Unscaled time keeps the timer running while the game is paused.
			currentTime += Time.unscaledDeltaTime;
			if (currentTime >= messageTime)
			{
				Enable(false);
			}
		}
	}

	public override void Enable(bool enable_)
	{
		Enable(enable_, string.Empty);
	}

	public void Enable(bool enable_, string message_)
	{
		base.Enable(enable_);

		if (isEnable)
		{
			messageText.text = message_;
			currentTime = 0.0f;
        }
	}
}
