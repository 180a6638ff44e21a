using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Full-screen image that fades the screen in from black or out to black in unscaled time, so it
/// also runs while Time.timeScale is 0.
/// </summary>
public class UIFadeWindow : MonoBehaviour
{
	public enum FadeType
	{
		FADE_IN,
		FADE_OUT,
	}

	public Image fadeImage;
	public float fadeTime = 0.5f;

	public bool isFade { get; private set; }

	public void Fade(FadeType type_, System.Action complete_action = null)
	{
		isFade = true;
		fadeImage.gameObject.SetActive(true);

		// FADE_IN goes from opaque to clear, FADE_OUT from clear to opaque.
		Color color = fadeImage.color;
		color.a = (type_ == FadeType.FADE_IN) ? 1f : 0f;
		fadeImage.color = color;

		fadeImage.DOFade((type_ == FadeType.FADE_IN) ? 0f : 1f, fadeTime).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
		{
			isFade = false;
			// A clear image is hidden so it does not cover the screen.
			if (type_ == FadeType.FADE_IN)
				fadeImage.gameObject.SetActive(false);
			if (complete_action != null)
				complete_action();
		});
	}
}
