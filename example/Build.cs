/*
 * Assembles GameObjects in code: each helper creates a named object, optionally under a parent at
 * a local position, adds the components a script or control needs and returns the main one. Rect
 * underlies almost all of them, so every label, image, button, toggle and window gets a
 * RectTransform, sized by its caller or by Rect's 100x40 default. Controls are wired to handlers
 * as persistent listeners, given as a target object and a method name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor does for the host: makes objects, sets the inspector's values and wires
/// the controls to the handlers the scripts offer.
/// </summary>
public static class Build
{
	public static GameObject Node(string name, Transform parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		// worldPositionStays is false, so the localPosition set next is measured from the parent;
		// with no parent the object is a scene root.
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 40)
	{
		GameObject go = Node(name, parent, x, y);
		RectTransform rt = go.AddComponent<RectTransform>();
		rt.sizeDelta = new Vector2(width, height);
		return rt;
	}

	public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
	{
		// Labels are 300x40 whatever Rect's defaults are.
		Text label = Rect(name, parent, x, y, 300, 40).gameObject.AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A label whose words come from the string table.
	/// </summary>
	public static Text TableLabel(string name, Transform parent, string stringId)
	{
		Text label = Label(name, parent);
		label.gameObject.AddComponent<UIStingTableText>().stringId = stringId;
		return label;
	}

	public static Image Image(string name, Transform parent, string sprite = null)
	{
		Image image = Rect(name, parent).gameObject.AddComponent<Image>();
		// With no sprite name given, the sprite takes the object's name: Image("CardFront", ...)
		// gets a sprite named CardFront.
		image.sprite = new Sprite(sprite ?? name);
		return image;
	}

	public static Button Button(string name, Transform parent, Object target, string handler)
	{
		Button button = Rect(name, parent).gameObject.AddComponent<Button>();
		// Images() can later give this Image numbered sprites, as Scenes does for a few buttons.
		button.gameObject.AddComponent<Image>();
		button.onClick.AddPersistentListener(target, handler);
		return button;
	}

	public static Toggle Toggle(string name, Transform parent, Object target, string handler)
	{
		Toggle toggle = Rect(name, parent).gameObject.AddComponent<Toggle>();
		toggle.onValueChanged.AddPersistentListener(target, handler);
		return toggle;
	}

	public static void Pointer(GameObject go, Object target, string down, string up)
	{
		EventTrigger trigger = go.AddComponent<EventTrigger>();
		// Both entries go on one trigger, so Host's press and release commands reach it by the
		// object's name.
		EventTrigger.Entry press = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		press.callback.AddPersistentListener(target, down);
		EventTrigger.Entry release = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		release.callback.AddPersistentListener(target, up);
		trigger.triggers.Add(press);
		trigger.triggers.Add(release);
	}

	public static Evdanix.MultipleImage Images(Image image, params int[] ids)
	{
		Evdanix.MultipleImage multiple = image.gameObject.AddComponent<Evdanix.MultipleImage>();
		multiple.image = image;
		// Each id gets a sprite named after the image object and the id: an image called CardBack
		// with id 300 gets CardBack_300.
		foreach (int id in ids) multiple.spriteList.Add(new Evdanix.MultipleImage.SpriteData { id = id, sprite = new Sprite(image.name + "_" + id) });
		return multiple;
	}

	public static RuntimeAnimatorController Controller(string path)
	{
		return Resources.Load<RuntimeAnimatorController>(path);
	}

	/// <summary>
	/// A window as the scenes hold them: inactive, with its pivot (content) and back rect; no
	/// open or close clip unless one is given.
	/// </summary>
	public static T Window<T>(string name, Transform canvas, string disableAnimation = "") where T : UIObjectBase
	{
		// 480x800 is the full screen size that Host.Start sets.
		RectTransform rt = Rect(name, canvas, 0, 0, 480, 800);
		T window = rt.gameObject.AddComponent<T>();
		window.backRect = Image("Back", rt, "black").gameObject;
		window.pivot = Rect("Pivot", rt, 0, 0, 420, 600).gameObject;
		window.enableAnimationName = string.Empty;
		window.disableAnimationName = disableAnimation;
		// Deactivated last, after every field is set, so the window starts closed.
		rt.gameObject.SetActive(false);
		return window;
	}

	/// <summary>
	/// Window parts such as titles and buttons go under the pivot, not the window root.
	/// </summary>
	public static Transform Content(UIObjectBase window) { return window.pivot.transform; }
}
