using System.Collections.Generic;
using System.Linq;
using Evdanix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LibraryTests : GameTest
{
	private static Sprite[] Digits()
	{
		var sprites = new Sprite[10];
		for (int i = 0; i < 10; ++i) sprites[i] = new Sprite("digit_" + i);
		return sprites;
	}

	/// <summary>
	/// A GameObjectManager with an Object group (Dust pooled, Label not pooled and inactive,
	/// Number_White) and a UI group (UINumber_Red).
	/// </summary>
	private static void BuildManager()
	{
		Sprite[] digits = Digits();
		// ObjectData pools by default; Label opts out and is saved inactive.
		GameObject dust = Engine.BuildAsset(() => { var go = new GameObject("Dust"); Add<ParticleSystem>(go); return go; });
		GameObject label = Engine.BuildAsset(() => { var go = new GameObject("Label"); go.SetActive(false); return go; });
		GameObject number = Engine.BuildAsset(() =>
		{
			var go = new GameObject("Number_White");
			var sprite = Add<MultipleSprite>(go);
			sprite.spriteRenderer = Add<SpriteRenderer>(go);
			for (int i = 0; i < 10; ++i) sprite.spriteList.Add(new MultipleSprite.SpriteData { id = i, sprite = digits[i] });
			Add<Number>(go).numberSprite = sprite;
			return go;
		});
		GameObject uiNumber = Engine.BuildAsset(() =>
		{
			var go = new GameObject("UINumber_Red");
			var image = Add<MultipleImage>(go);
			image.image = Add<Image>(go);
			for (int i = 0; i < 10; ++i) image.spriteList.Add(new MultipleImage.SpriteData { id = i, sprite = digits[i] });
			Add<UINumber>(go).numberImage = image;
			return go;
		});
		var manager = Add<GameObjectManager>(new GameObject("GameObjectManager"));
		var objects = Add<GameObjectGroup>(Child(manager.gameObject, "Object"));
		objects.groupName = "Object";
		objects.objectDataList.Add(new GameObjectGroup.ObjectData { gameObject = dust });
		objects.objectDataList.Add(new GameObjectGroup.ObjectData { gameObject = label, pooling = false });
		objects.objectDataList.Add(new GameObjectGroup.ObjectData { gameObject = number });
		var ui = Add<GameObjectGroup>(Child(manager.gameObject, "UI"));
		ui.groupName = "UI";
		ui.objectDataList.Add(new GameObjectGroup.ObjectData { gameObject = uiNumber });
		manager.objectGroupList.Add(objects);
		manager.objectGroupList.Add(ui);
	}

	[Fact]
	public void GameObjectManager_reuses_an_inactive_pooled_clone_and_gives_null_for_unknown_names()
	{
		LoadScene(BuildManager);
		var manager = GameObjectManager.I;

		GameObject first = manager.CreateGameObject("Object", "Dust");
		// A clone comes back inactive and is handed out again until it is activated.
		Assert.False(first.activeSelf);
		Assert.Same(first, manager.CreateGameObject("Object", "Dust"));
		first.SetActive(true);
		GameObject second = manager.CreateGameObject("Object", "Dust");
		Assert.NotSame(first, second);
		first.SetActive(false);
		Assert.Same(first, manager.CreateGameObject("Object", "Dust"));

		GameObject label = manager.CreateGameObject("Object", "Label");
		Assert.False(label.activeSelf);
		// Without pooling, every call makes a new clone.
		Assert.NotSame(label, manager.CreateGameObject("Object", "Label"));

		// An unknown group or an unknown name gives null, not an exception.
		Assert.Null(manager.CreateGameObject("Effect", "Dust"));
		Assert.Null(manager.CreateGameObject("Object", "Smoke"));
	}

	[Fact]
	public void GameObjectRegistManager_finds_a_registered_object_by_name()
	{
		GameObject icon = null;
		LoadScene(() =>
		{
			icon = new GameObject("UILoadingIcon");
			Add<GameObjectRegistManager>(new GameObject("Regist")).objectList.Add(icon);
		});

		Assert.Same(icon, GameObjectRegistManager.I.GetGameObject("UILoadingIcon"));
		Assert.Null(GameObjectRegistManager.I.GetGameObject("UITouchBlock"));
	}

	[Fact]
	public void GameSoundManager_limits_copies_splits_names_and_keeps_music_off_while_disabled()
	{
		GameSoundManager sound = null;
		LoadScene(() =>
		{
			sound = Add<GameSoundManager>(new GameObject("Sound"));
			sound.bgmAudio = sound.GetComponent<AudioSource>();
			sound.soundAudio = Add<AudioSource>(Child(sound.gameObject, "FX"));
			var fx = Add<GameSoundGroup>(Child(sound.gameObject, "FXGroup"));
			fx.groupName = "FX";
			// 44100 samples at 44100 Hz is a 1 s clip; at most 2 copies play at once.
			fx.soundDataList.Add(new GameSoundGroup.SoundData { clip = AudioClip.Create("FX_Hit", 44100, 1, 44100, false), volume = 1, limitPlayCount = 2 });
			var bgm = Add<GameSoundGroup>(Child(sound.gameObject, "BGMGroup"));
			bgm.groupName = "BGM";
			bgm.soundDataList.Add(new GameSoundGroup.SoundData { clip = AudioClip.Create("BGM_Title", 44100, 1, 44100, false), volume = 1 });
			sound.soundGroupList.Add(fx);
			sound.soundGroupList.Add(bgm);
		});

		for (int i = 0; i < 3; ++i) sound.PlaySound("FX/FX_Hit");
		// A name without its group still counts against the same limit, so 4 calls give 2 plays.
		sound.PlaySound("FX_Hit");
		Assert.Equal(2, sound.soundAudio.playedOneShots.Count);
		// After 1.1 s the first copies have ended, which frees a slot.
		Engine.Run(1.1f);
		sound.PlaySound("FX", "FX_Hit");
		Assert.Equal(3, sound.soundAudio.playedOneShots.Count);

		sound.PlayBGM("BGM/BGM_Title");
		Assert.True(sound.bgmAudio.isPlaying);
		Assert.Equal("BGM_Title", sound.bgmAudio.clip.name);
		// Turning BGM off and stopping it keeps later PlayBGM calls silent.
		GameSoundManager.enableBGM = false;
		sound.StopBGM();
		sound.PlayBGM("BGM", "BGM_Title");
		Assert.False(sound.bgmAudio.isPlaying);
	}

	[Fact]
	public void ResourceManager_caches_a_load_and_not_a_failed_one()
	{
		LoadScene(() => Add<ResourceManager>(new GameObject("Resource")));

		var stage = ResourceManager.I.LoadObject<TextAsset>("Xml/Stage");
		// The cache key is the path. A failed load is not stored, so a later call tries again.
		Assert.Same(stage, ResourceManager.I.objectDic["Xml/Stage"]);
		Assert.Same(stage, ResourceManager.I.LoadObject<TextAsset>("Xml/Stage"));
		Assert.Null(ResourceManager.I.LoadObject<Sprite>("Textures/Missing"));
		Assert.False(ResourceManager.I.objectDic.ContainsKey("Textures/Missing"));
	}

	[Fact]
	public void AutoDisableObject_scales_and_fades_over_the_last_part_then_disables_and_restores()
	{
		AutoDisableObject effect = null;
		LoadScene(() =>
		{
			effect = Add<AutoDisableObject>(new GameObject("Effect"));
			GameObject body = Child(effect.gameObject, "Body");
			effect.type = AutoDisableObject.Type.TIME;
			// With 1 s and 0.5, the effect runs over the last half: from 0.5 s to 1 s.
			effect.disableTime = 1f;
			effect.effectValue = 0.5f;
			effect.enableScale = true;
			effect.targetTransform = body.transform;
			effect.scale = new Vector3(3, 3, 3);
			effect.enableAlpha = true;
			effect.targetSpriteRenderer = Add<SpriteRenderer>(body);
			effect.alpha = 0f;
		});

		Engine.Run(0.75f);
		// At 0.75 s the effect is halfway, so scale 1→3 gives 2 and alpha 1→0 gives 0.5.
		Assert.InRange(effect.targetTransform.localScale.x, 1.8f, 2.2f);
		Assert.InRange(effect.targetSpriteRenderer.color.a, 0.4f, 0.6f);

		Engine.Run(0.3f);
		Assert.False(effect.gameObject.activeSelf);
		// On disable, the scale and alpha go back to their starting values, ready for reuse.
		Assert.Equal(Vector3.one, effect.targetTransform.localScale);
		Assert.Equal(1f, effect.targetSpriteRenderer.color.a);
	}

	[Fact]
	public void AutoStartAnimation_plays_its_state_on_every_enable()
	{
		AutoStartAnimation auto = null;
		LoadScene(() =>
		{
			auto = Add<AutoStartAnimation>(new GameObject("Auto"));
			// Idle lasts 2 s and loops, as the assertion reads back.
			auto.GetComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Parse("Create 1 once\nIdle 2 loop");
			auto.stateName = "Idle";
			auto.randomStartTime = true;
		});

		AnimatorStateInfo state = auto.animator.GetCurrentAnimatorStateInfo(0);
		Assert.Equal((2f, true), (state.length, state.loop));
		Assert.InRange(state.normalizedTime, 0f, 0.99f);

		auto.gameObject.SetActive(false);
		auto.gameObject.SetActive(true);
		state = auto.animator.GetCurrentAnimatorStateInfo(0);
		Assert.Equal((2f, true), (state.length, state.loop));
	}

	public class Receiver : MonoBehaviour
	{
		public List<object> calls = new List<object>();
		public void Take(int v) { calls.Add(v); }
		public void Take(float v) { calls.Add(v); }
		public void Take(bool v) { calls.Add(v); }
		public void Take(string v) { calls.Add(v); }
		public void Ping() { calls.Add("ping"); }
	}

	[Fact]
	public void ExecuteFunction_refuses_until_the_first_frame_ends_then_calls_with_each_parameter_type()
	{
		ExecuteFunction execute = null;
		Receiver receiver = null;
		LoadScene(() =>
		{
			receiver = Add<Receiver>(new GameObject("Receiver"));
			execute = Add<ExecuteFunction>(new GameObject("Execute"));
			// Each type name picks the Take overload for that parameter; an empty name calls Ping
			// with no argument.
			string[] types = { "System.Int32", "System.Single", "System.Boolean", "System.String", "" };
			foreach (string type in types)
			{
				execute.fuctionDataList.Add(new ExecuteFunction.ExecuteFuctionData
				{
					component = receiver, functionName = type == "" ? "Ping" : "Take", parameterTypeName = type,
					intParameter = 3, floatParameter = 1.5f, boolParameter = true, stringParameter = "s",
				});
			}
		});

		// Before the first frame has ended, ExcuteAll calls nothing.
		execute.ExcuteAll();
		Assert.Empty(receiver.calls);

		Engine.Step();
		execute.ExcuteAll();
		Assert.Equal(new object[] { 3, 1.5f, true, "s", "ping" }, receiver.calls);
	}

	public class EscapeCounter : EscapeKeyProcess
	{
		public int count;
		protected override void OnEscapeKeyClick() { count++; }
	}

	[Fact]
	public void EscapeKeyProcess_runs_the_handler_the_frame_after_the_key()
	{
		EscapeCounter counter = null;
		LoadScene(() => counter = Add<EscapeCounter>(new GameObject("Window")));
		Engine.Step();

		Engine.KeyDown(KeyCode.Escape);
		Engine.Step();
		// The key is seen on this frame, but the handler runs on the next one, and only once for
		// each press.
		Assert.Equal(0, counter.count);
		Engine.Step();
		Assert.Equal(1, counter.count);
		Engine.Step();
		Assert.Equal(1, counter.count);
	}

	[Fact]
	public void MultipleImage_and_MultipleSprite_show_by_id_and_rethrow_an_unknown_id()
	{
		MultipleImage image = null;
		MultipleSprite sprite = null;
		Sprite a = new Sprite("a");
		LoadScene(() =>
		{
			image = Add<MultipleImage>(new GameObject("Image"));
			image.image = Add<Image>(image.gameObject);
			image.spriteList.Add(new MultipleImage.SpriteData { id = 4, sprite = a });
			sprite = Add<MultipleSprite>(new GameObject("Sprite"));
			sprite.spriteRenderer = Add<SpriteRenderer>(sprite.gameObject);
			sprite.spriteList.Add(new MultipleSprite.SpriteData { id = 4, sprite = a });
		});

		image.SetImage(4);
		sprite.SetSprite(4);
		Assert.Same(a, image.image.sprite);
		Assert.Same(a, sprite.spriteRenderer.sprite);
		Assert.Throws<KeyNotFoundException>(() => image.SetImage(5));
		Assert.Throws<KeyNotFoundException>(() => sprite.SetSprite(5));
		// The id is stored before the lookup throws, so it holds the unknown 5.
		Assert.Equal(5, image.currentId);
	}

	[Fact]
	public void NumberText_and_UINumberText_place_digits_right_to_left_and_hide_the_rest()
	{
		NumberText text = null;
		UINumberText uiText = null;
		LoadScene(() =>
		{
			BuildManager();
			text = Add<NumberText>(new GameObject("Hp"));
			text.pivot = text.transform;
			uiText = Add<UINumberText>(new GameObject("Stage"));
			uiText.pivot = uiText.transform;
		});

		text.SetNumber(305);
		uiText.SetNumber(305);
		Number[] digits = text.GetComponentsInChildren<Number>();
		UINumber[] uiDigits = uiText.GetComponentsInChildren<UINumber>();
		// 305 gives 5, 0, 3 from the right, 55 apart and centred: x 55, 0 and -55.
		Assert.Equal(new[] { 5, 0, 3 }, System.Array.ConvertAll(digits, d => d.number));
		Assert.Equal(new[] { 55f, 0f, -55f }, System.Array.ConvertAll(digits, d => d.transform.localPosition.x));
		Assert.Equal(new[] { 5, 0, 3 }, System.Array.ConvertAll(uiDigits, d => d.number));
		Assert.Equal(new[] { 55f, 0f, -55f }, System.Array.ConvertAll(uiDigits, d => d.transform.localPosition.x));

		text.SetNumber(7);
		uiText.SetNumber(7);
		Assert.Equal(new[] { 7 }, System.Array.ConvertAll(text.GetComponentsInChildren<Number>(), d => d.number));
		Assert.Equal(new[] { 7 }, System.Array.ConvertAll(uiText.GetComponentsInChildren<UINumber>(), d => d.number));
		// A single digit sits at the centre.
		Assert.Equal(0f, uiText.GetComponentInChildren<UINumber>().transform.localPosition.x);
	}

	[Fact]
	public void A_string_table_label_under_a_rect_text_gets_its_text_through_it_and_sizes_the_box()
	{
		TableManager.Init();
		UIRectText longBox = null, shortBox = null;
		LoadScene(() =>
		{
			longBox = RectText("NotEnoughGold");
			shortBox = RectText("OK");
		});
		// The first step sets the text; the box is sized one step later.
		Engine.Step();
		Assert.Equal("Not enough gold.", longBox.uiText.text);
		Assert.Equal("OK", shortBox.uiText.text);

		Engine.Step();
		// A 14-point text is 0.6 × 14 wide per character and 1.2 × 14 high per line.
		Assert.Equal(new Vector2(16 * 14 * 0.6f + 20, 30 + 10), longBox.back.GetComponent<RectTransform>().sizeDelta);
		// "OK" is only 16.8 wide, so the minimum 100 applies.
		Assert.Equal(new Vector2(100 + 20, 30 + 10), shortBox.back.GetComponent<RectTransform>().sizeDelta);
	}

	private static UIRectText RectText(string stringId)
	{
		RectTransform box = Build.Rect("Box", null);
		UIRectText rectText = box.gameObject.AddComponent<UIRectText>();
		rectText.back = Build.Image("Back", box);
		rectText.uiText = Build.TableLabel("Label", box, stringId);
		rectText.margin = new Vector2(10, 5);
		rectText.minSize = new Vector2(100, 30);
		return rectText;
	}

	[Fact]
	public void Outline_and_shadow_copies_follow_the_text_and_its_alpha()
	{
		OutlineTextMesh outline = null;
		ShadowTextMesh shadow = null, row = null;
		LoadScene(() =>
		{
			outline = Add<OutlineTextMesh>(new GameObject("Outline"));
			shadow = Add<ShadowTextMesh>(new GameObject("Shadow"));
			// At density 1, a copy sits at each whole step: x 0 to 2 by y 0 to -1.
			shadow.weight = new Vector2(2, -1);
			shadow._density = 1f;
			row = Add<ShadowTextMesh>(new GameObject("Row"));
			row.weight = new Vector2(2, 0);
			row._density = 1f;
		});
		Engine.Step();
		Assert.Equal(4, outline.outlineTextMeshList.Count);
		// Copies reach 2 to the right and 1 down; a weight along one axis gives a row.
		Assert.Equal(6, shadow.shadowTextMeshList.Count);
		Assert.Equal(new Vector3(2, -1, 0), shadow.shadowTextMeshList[2].transform.localPosition);
		Assert.Equal(new[] { 0f, 1f, 2f }, row.shadowTextMeshList.Select(t => t.transform.localPosition.x));

		outline.textMesh.text = shadow.textMesh.text = "BEST";
		outline.textMesh.color = shadow.textMesh.color = new Color(1, 1, 1, 0.5f);
		Engine.Step();
		Assert.All(outline.outlineTextMeshList, t => { Assert.Equal("BEST", t.text); Assert.Equal(0.5f, t.color.a); });
		Assert.All(shadow.shadowTextMeshList, t => { Assert.Equal("BEST", t.text); Assert.Equal(0.5f, t.color.a); });
		// Outline copies sit one unit out at z 1, behind the text.
		Assert.Equal(new Vector3(1, -1, 1), outline.outlineTextMeshList[1].transform.localPosition);
	}

	[Fact]
	public void SortingLayer2D_sets_the_renderer_and_EditorOnlyObject_is_removed()
	{
		SpriteRenderer renderer = null;
		GameObject editorOnly = null;
		LoadScene(() =>
		{
			renderer = Add<SpriteRenderer>(new GameObject("Sprite"));
			var layer = Add<SortingLayer2D>(renderer.gameObject);
			layer.layerName = "Effect";
			layer.sortingOrder = 5;
			editorOnly = new GameObject("Guide");
			Add<EditorOnlyObject>(editorOnly);
		});
		Engine.Step();

		Assert.Equal("Effect", renderer.sortingLayerName);
		Assert.Equal(5, renderer.sortingOrder);
		// Compared with == because a destroyed object equals null only through Unity's overloaded
		// operator.
		Assert.True(editorOnly == null);
	}
}
