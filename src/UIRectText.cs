/*
 * Sizes a background image to fit its text plus a margin on each side, never smaller than minSize,
 * and places the text inside it. The alignment field picks the pivot that both rects share, and
 * the Text component's own alignment picks which way the margin pushes the text inward. Setting
 * text schedules the resize for the next frame.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIRectText : MonoBehaviour
{
	public Image back;
	public Text uiText;
	public TextAnchor alignment;
	public Vector2 margin;
	public Vector2 minSize;

	public string text
	{
		get { return uiText.text; }
		set
		{
			uiText.text = value;
			// The resize reads the text's preferred size a frame after the change rather than in
			// the same call.
			StartCoroutine(SetObjectRectTransformCoroutine());
		}
	}

	private IEnumerator SetObjectRectTransformCoroutine()
	{
		yield return null;
		SetObjectRectTransform();
	}

	private void SetObjectRectTransform()
	{
		if (back == null)
		{
			return;
		}

		if (text == null)
		{
			return;
		}
		
		float offsetX = 0;
		float offsetY = 0;

		// With a preferred size of 120 by 30, minSize 100 by 40 and margin 10 by 5, the back
		// becomes 140 by 50.
		float w = Mathf.Max(minSize.x, uiText.preferredWidth);
		float h = Mathf.Max(minSize.y, uiText.preferredHeight);

		Vector2 targetPivot = Vector2.zero;
		switch (alignment)
		{
			case TextAnchor.UpperLeft:
				targetPivot.x = 0.0f;
				targetPivot.y = 1.0f;
				break;
			case TextAnchor.UpperCenter:
				targetPivot.x = 0.5f;
				targetPivot.y = 1.0f;
				break;
			case TextAnchor.UpperRight:
				targetPivot.x = 1.0f;
				targetPivot.y = 1.0f;
				break;
			case TextAnchor.MiddleLeft:
				targetPivot.x = 0.0f;
				targetPivot.y = 0.5f;
				break;
			case TextAnchor.MiddleCenter:
				targetPivot.x = 0.5f;
				targetPivot.y = 0.5f;
				break;
			case TextAnchor.MiddleRight:
				targetPivot.x = 1.0f;
				targetPivot.y = 0.5f;
				break;
			case TextAnchor.LowerLeft:
				targetPivot.x = 0.0f;
				targetPivot.y = 0.0f;
				break;
			case TextAnchor.LowerCenter:
				targetPivot.x = 0.5f;
				targetPivot.y = 0.0f;
				break;
			case TextAnchor.LowerRight:
				targetPivot.x = 1.0f;
				targetPivot.y = 0.0f;
				break;
		}

		RectTransform rt = back.GetComponent<RectTransform>();
		rt.pivot = targetPivot;
		rt.localPosition = Vector3.zero;
		rt.sizeDelta = new Vector2(w + margin.x * 2.0f, h + margin.y * 2.0f);

		// The offset moves the text inward by the margin from the edge its alignment hugs; a
		// centred axis gets no offset.
		switch (uiText.alignment)
		{
			case TextAnchor.UpperLeft:
				offsetX = margin.x;
				offsetY = -margin.y;
				break;
			case TextAnchor.UpperCenter:
				offsetX = 0;
				offsetY = -margin.y;
				break;
			case TextAnchor.UpperRight:
				offsetX = -margin.x;
				offsetY = -margin.y;
				break;
			case TextAnchor.MiddleLeft:
				offsetX = margin.x;
				offsetY = 0;
				break;
			case TextAnchor.MiddleCenter:
				offsetX = 0;
				offsetY = 0;
				break;
			case TextAnchor.MiddleRight:
				offsetX = -margin.x;
				offsetY = 0;
				break;
			case TextAnchor.LowerLeft:
				offsetX = margin.x;
				offsetY = margin.y;
				break;
			case TextAnchor.LowerCenter:
				offsetX = 0;
				offsetY = margin.y;
				break;
			case TextAnchor.LowerRight:
				offsetX = -margin.x;
				offsetY = margin.y;
				break;
		}

		RectTransform textRT = uiText.GetComponent<RectTransform>();
		textRT.pivot = targetPivot;
		textRT.localPosition = new Vector3(offsetX, offsetY, 0);
		// The text rect gets the full back size, margin included.
		textRT.sizeDelta = new Vector2(w + margin.x * 2.0f, h + margin.y * 2.0f);
	}
}
