/*
 * Builds the template objects that the scenes clone: the package card and its open effect, the
 * intro pages, and the in-game zombie, block, swat, digits, effects, particles and background
 * ball. The constructor runs BuildTitle, then BuildInGame, inside one Engine.BuildAsset call; the
 * card and the open effect stay in fields for the scenes to use, and everything else is stored in
 * objects by name. Scenes.Group reads the plain names to fill pool groups, and Host.Start
 * registers the keys starting with Prefabs/ as resources. Sprites are made from a name alone, such
 * as zombie or block_100.
 */
using System.Collections.Generic;
using Evdanix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The project's prefabs, built once as assets, and the Resources paths that name some of them.
/// </summary>
public class Prefabs
{
	/// <summary>
	/// Template for each card the character window shows; its 140x200 size is the window's grid
	/// cell size.
	/// </summary>
	public UIPackageCard packageCard;
	public GameObject packageCardOpenEffect;
	/// <summary>
	/// Keyed by the names that Scenes.Group and Host.Start look up; a key written twice keeps the
	/// last object.
	/// </summary>
	public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

	public Prefabs()
	{
		// The title objects are built before the in-game ones.
		Engine.BuildAsset(() => { BuildTitle(); BuildInGame(); return 0; });
	}

	private static Sprite[] Digits(string prefix)
	{
		Sprite[] sprites = new Sprite[10];
		// Sprite i is the prefix plus the digit: Digits("white_") gives white_0 to white_9.
		for (int i = 0; i < 10; ++i) sprites[i] = new Sprite(prefix + i);
		return sprites;
	}

	private void BuildTitle()
	{
		PackageTable table = new PackageTable();
		// The package table is used here only for its prices.
		table.Init();

		RectTransform card = Build.Rect("Card", null, 0, 0, 140, 200);
		packageCard = card.gameObject.AddComponent<UIPackageCard>();
		// The card's own Button sends its clicks to the card's OnCardClick.
		card.gameObject.AddComponent<Button>().onClick.AddPersistentListener(packageCard, "OnCardClick");
		packageCard.pivot = Build.Rect("CardPivot", card, 0, 0, 140, 200);
		List<int> prices = table.list.list.ConvertAll(p => p.price);
		// One back sprite per package price, in table order: a price of 300 adds id 300 with the
		// sprite CardBack_300.
		packageCard.back = Build.Images(Build.Image("CardBack", packageCard.pivot), prices.ToArray());
		packageCard.front = Build.Image("CardFront", packageCard.pivot);
		packageCard.leader = Build.Node("Leader", packageCard.pivot).AddComponent<Animator>();
		packageCard.zombies = new[] { Build.Node("Zombie1", packageCard.pivot).AddComponent<Animator>(), Build.Node("Zombie2", packageCard.pivot).AddComponent<Animator>() };
		packageCard.selectMark = Build.Image("SelectMark", packageCard.pivot).gameObject;
		packageCard.priceText = Build.Label("Price", packageCard.pivot);

		packageCardOpenEffect = Build.Rect("UIPackageCardOpenEffect", null, 0, 0, 140, 200).gameObject;
		// The effect's image is an Image on the effect's own object.
		packageCardOpenEffect.AddComponent<UIPackageCardOpenEffect>().effectImage = packageCardOpenEffect.AddComponent<Image>();
		Animator animator = packageCardOpenEffect.AddComponent<Animator>();
		animator.runtimeAnimatorController = Build.Controller("Animations/UI/UIPackageCardOpenEffect");
		// Unscaled time keeps the effect animating while the time scale is zero.
		animator.updateMode = AnimatorUpdateMode.UnscaledTime;

		// Three pages, the pageCount the intro window gets in Scenes: page 2 is UIIntro-Page02,
		// keyed Prefabs/Intro/UIIntro-Page02, with sprite intro_2 and string id IntroPage02.
		for (int page = 1; page <= 3; ++page)
		{
			string name = string.Format("UIIntro-Page{0:00}", page);
			RectTransform rt = Build.Rect(name, null, 0, 0, 420, 500);
			Build.Image("PageImage", rt, "intro_" + page);
			Build.TableLabel("PageText", rt, string.Format("IntroPage{0:00}", page));
			objects["Prefabs/Intro/" + name] = rt.gameObject;
		}
	}

	/// <summary>
	/// A sprite effect named after its own sprite, set to turn itself off after time seconds,
	/// tagged Untagged unless a tag is given.
	/// </summary>
	private GameObject Effect(string name, float time, string tag = "Untagged")
	{
		GameObject go = Build.Node(name);
		go.tag = tag;
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
		AutoDisableObject auto = go.AddComponent<AutoDisableObject>();
		auto.type = AutoDisableObject.Type.TIME;
		auto.disableTime = time;
		objects[name] = go;
		return go;
	}

	/// <summary>
	/// Looping particles get no auto-disable, so the footprint particle is not turned off by
	/// itself; one-shot particles use the PARTICLE type pointed at their own system.
	/// </summary>
	private GameObject Particle(string name, bool loop)
	{
		GameObject go = Build.Node(name);
		ParticleSystem particle = go.AddComponent<ParticleSystem>();
		ParticleSystem.MainModule main = particle.main;
		main.loop = loop;
		// Each cycle lasts half a second and each particle lives 0.6 seconds.
		main.duration = 0.5f;
		main.startLifetime = 0.6f;
		if (!loop)
		{
			AutoDisableObject auto = go.AddComponent<AutoDisableObject>();
			auto.type = AutoDisableObject.Type.PARTICLE;
			auto.targetParticleSystem = particle;
		}
		objects[name] = go;
		return go;
	}

	/// <summary>
	/// Scale and alpha both target the Body child, its transform toward 1.5 times size and its
	/// sprite toward alpha 0, while the root disables after one second.
	/// </summary>
	private GameObject UIAddEffect(string name)
	{
		GameObject go = Build.Node(name);
		GameObject body = Build.Node("Body", go.transform);
		AutoDisableObject auto = go.AddComponent<AutoDisableObject>();
		auto.type = AutoDisableObject.Type.TIME;
		auto.disableTime = 1f;
		auto.enableScale = true;
		auto.targetTransform = body.transform;
		auto.scale = new Vector3(1.5f, 1.5f, 1f);
		auto.enableAlpha = true;
		auto.targetSpriteRenderer = body.AddComponent<SpriteRenderer>();
		auto.alpha = 0f;
		objects[name] = go;
		return go;
	}

	private void BuildInGame()
	{
		// Zombie is layer 10 in Host.Start's list, and Host makes that layer ignore itself, so
		// zombies never collide with one another.
		int zombieLayer = LayerMask.NameToLayer("Zombie");
		GameObject zombie = Build.Node("Zombie");
		zombie.tag = "Zombie";
		zombie.layer = zombieLayer;
		ZombieBase zombieBase = zombie.AddComponent<ZombieBase>();
		zombieBase.spriteRenderer = zombie.AddComponent<SpriteRenderer>();
		zombieBase.spriteRenderer.sprite = new Sprite("zombie");
		// A gravity scale of 0 keeps the global gravity of -980 off zombies.
		zombie.AddComponent<Rigidbody2D>().gravityScale = 0;
		zombie.AddComponent<CircleCollider2D>().radius = 15;
		zombie.AddComponent<Animator>();
		GameObject check = Build.Node("FootprintCheck", zombie.transform);
		check.AddComponent<CheckCreateFootprint>();
		// A trigger with the body's 15 radius on a child, so it senses overlaps without pushing
		// anything.
		CircleCollider2D checkCollider = check.AddComponent<CircleCollider2D>();
		checkCollider.radius = 15;
		checkCollider.isTrigger = true;
		objects["Zombie"] = zombie;

		GameObject block = Build.Node("Block");
		block.tag = "Block";
		block.layer = LayerMask.NameToLayer("Block");
		BlockBase blockBase = block.AddComponent<BlockBase>();
		blockBase.pivot = Build.Node("BlockPivot", block.transform).transform;
		blockBase.sprite = blockBase.pivot.gameObject.AddComponent<MultipleSprite>();
		blockBase.sprite.spriteRenderer = blockBase.pivot.gameObject.AddComponent<SpriteRenderer>();
		// Block sprites by id: id 300 shows block_300.
		foreach (int id in new[] { 100, 200, 300, 400, 500 })
			blockBase.sprite.spriteList.Add(new MultipleSprite.SpriteData { id = id, sprite = new Sprite("block_" + id) });
		GameObject damage = Build.Node("DamageEffect", blockBase.pivot);
		blockBase.damageEffect = damage.AddComponent<SpriteRenderer>();
		AutoDisableObject damageOff = damage.AddComponent<AutoDisableObject>();
		damageOff.type = AutoDisableObject.Type.TIME;
		damageOff.disableTime = 0.1f;
		// The damage flash starts inactive and is set to turn off 0.1 seconds after it is shown.
		damage.SetActive(false);
		blockBase.hpText = Build.Node("Hp", blockBase.pivot).AddComponent<NumberText>();
		blockBase.hpText.pivot = blockBase.hpText.transform;
		blockBase.hpText.spacing = 12;
		// Kinematic, so gravity and hits do not move blocks, though zombies' dynamic bodies still
		// collide with them.
		block.AddComponent<Rigidbody2D>().isKinematic = true;
		block.AddComponent<BoxCollider2D>().size = new Vector2(76, 56);
		block.AddComponent<Animator>().runtimeAnimatorController = Build.Controller("Animations/InGame/Block");
		objects["Block"] = block;

		GameObject swat = Build.Node("Swat");
		swat.tag = "Swat";
		SwatBase swatBase = swat.AddComponent<SwatBase>();
		swatBase.pointEffect = Build.Node("PointEffect", swat.transform).AddComponent<SpriteRenderer>();
		swat.AddComponent<Rigidbody2D>().isKinematic = true;
		BoxCollider2D swatCollider = swat.AddComponent<BoxCollider2D>();
		swatCollider.size = new Vector2(50, 50);
		// A trigger, so zombies overlap the swat instead of bouncing off.
		swatCollider.isTrigger = true;
		swat.AddComponent<Animator>().runtimeAnimatorController = Build.Controller("Animations/InGame/Swat");
		objects["Swat"] = swat;

		Sprite[] white = Digits("white_");
		GameObject number = Build.Node("Number_White");
		MultipleSprite numberSprite = number.AddComponent<MultipleSprite>();
		numberSprite.spriteRenderer = number.AddComponent<SpriteRenderer>();
		// Digit sprites use their value as id: id 7 is white_7.
		for (int i = 0; i < 10; ++i) numberSprite.spriteList.Add(new MultipleSprite.SpriteData { id = i, sprite = white[i] });
		number.AddComponent<Number>().numberSprite = numberSprite;
		objects["Number_White"] = number;

		foreach (string color in new[] { "Red", "Blue" })
		{
			RectTransform rt = Build.Rect("UINumber_" + color, null, 0, 0, 50, 60);
			Image image = rt.gameObject.AddComponent<Image>();
			// The UI digits use ids 0 to 9 as well, with sprites named from the object name, such
			// as UINumber_Red_7.
			MultipleImage digits = Build.Images(image, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9);
			rt.gameObject.AddComponent<UINumber>().numberImage = digits;
			objects[rt.name] = rt.gameObject;
		}

		Effect("BlockExplosion", 0.5f);
		Effect("ExplosionSoot", 0.8f);
		Effect("BloodEffect", 1.5f, "Blood").AddComponent<CircleCollider2D>().isTrigger = true;
		// A chained assignment sets only one property, so the radius is set through the stored
		// object: a 40-pixel trigger tagged Blood.
		objects["BloodEffect"].GetComponent<CircleCollider2D>().radius = 40;
		Particle("Particle-DustCircle", false);
		Particle("Particle-Blood", false);
		// The footprint particle loops.
		Particle("Particle-Footprint", true);
		UIAddEffect("UIGoldAddEffect");
		UIAddEffect("UIZombieAddEffect");

		GameObject ball = Build.Node("BGBasketball");
		BGBasketballObject basketball = ball.AddComponent<BGBasketballObject>();
		basketball.actionTime = 3f;
		basketball.forceMinValue = 150f;
		basketball.forceMaxValue = 300f;
		ball.AddComponent<SpriteRenderer>().sprite = new Sprite("basketball");
		// A gravity scale of 1 lets the ball fall under the -980 gravity; its key under Prefabs/
		// makes it a registered resource, not a pooled object.
		ball.AddComponent<Rigidbody2D>().gravityScale = 1f;
		ball.AddComponent<CircleCollider2D>().radius = 12;
		objects["Prefabs/BG/BGBasketball"] = ball;
	}
}
