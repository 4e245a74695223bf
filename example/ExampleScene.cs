/*
 * Assembles in code a player unit, a database of effect templates, a HUD with an icon prefab and a
 * health label, then advances them through Host. Build empties Host's scene first, so each call
 * yields a fresh world. Its components get Awake and Start only in the first Run frame, not during
 * Build. Run feeds frames with held keys, and State reads the resulting fields into one line.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's and the scene's part: builds in code the scene that the engine would load, and runs its
/// frames on the stand-in's host.
/// </summary>
public class ExampleScene
{
	/// <summary>
	/// Seconds per frame, so ten frames make one second; the tests expect 0.5 units of movement per
	/// frame at move speed 5.
	/// </summary>
	public const float DeltaTime = 0.1f;

	public Debugger debugger;

	public Player player;

	public UnitAttributes attributes;

	public StatusEffectsManager manager;

	public SEHUDManager hud;

	public UnitHP hp;

	public static ExampleScene Build(string se, string se2)
	{
		// Clears Host's components, coroutines and destroys and sets the frame count to 0, so
		// objects from an earlier Build get no more messages.
		Host.NewScene();
		ExampleScene scene = new ExampleScene();
		scene.debugger = Add<Debugger>(null, "Debugger");
		scene.debugger.showDebug = true;

		// Templates hang under this object, and it gets StatusEffectDatabase last. Host follows
		// add order, so in the first frame their Awake runs before the database's.
		Transform database = new GameObject("Database").transform;
		StatusEffect poison = Template(database, "Poison", StatusEffectDurationType.OVERTIME, 4, new Color(0, 1, 0, 1));
		poison.useTicks = true;
		poison.totalTicks = 5;
		Stackable(poison);
		Number(poison, "PoisonDamage", AttrNumberType.HEALTH, EffectNumberType.SUM, -5, true, ApplyMode.TICK);
		StatusEffect slow = Template(database, "Slow", StatusEffectDurationType.OVERTIME, 3, new Color(0, 0, 1, 1));
		Stackable(slow);
		slow.refreshable = true;
		Number(slow, "SlowSpeed", AttrNumberType.MOVESPEED, EffectNumberType.MULTIPLY, 0.5, false, ApplyMode.ENTRY);
		StatusEffect stun = Template(database, "Stun", StatusEffectDurationType.OVERTIME, 2, new Color(1, 1, 0, 1));
		stun.refreshable = true;
		EffectBoolean stunFlag = Effect<EffectBoolean>(stun, "StunFlag", ApplyMode.ENTRY);
		stunFlag.targetAttr = AttrBooleanType.STUN;
		stunFlag.value = true;
		StatusEffect heal = Template(database, "Heal", StatusEffectDurationType.INSTANT, 0, new Color());
		heal.showHUD = false;
		Number(heal, "HealAmount", AttrNumberType.HEALTH, EffectNumberType.SUM, 20, true, ApplyMode.ENTRY);
		StatusEffect curse = Template(database, "Curse", StatusEffectDurationType.PERMANENT, 0, new Color(0.5f, 0, 0.5f, 1));
		curse.useTicks = true;
		curse.delayInSecs = 1;
		curse.icon = new Sprite();
		Number(curse, "CurseDrain", AttrNumberType.HEALTH, EffectNumberType.SUM, -1, true, ApplyMode.TICK);
		// Chill is a StatusEffect used as one of Curse's effects, with its own duration and its
		// own ChillSpeed effect.
		StatusEffect chill = Effect<StatusEffect>(curse, "Chill", ApplyMode.ENTRY);
		chill.isChild = true;
		chill.durationType = StatusEffectDurationType.OVERTIME;
		chill.duration = 2;
		chill.showHUD = true;
		Number(chill, "ChillSpeed", AttrNumberType.MOVESPEED, EffectNumberType.SUM, -1, false, ApplyMode.ENTRY);
		database.gameObject.AddComponent<StatusEffectDatabase>();
		database.gameObject.AddComponent<SendIDToChildrenEffects>();

		GameObject player = new GameObject("Player");
		player.AddComponent<Unit>();
		scene.attributes = player.AddComponent<UnitAttributes>();
		scene.attributes.numbers = new List<AttrNumber>
		{
			new AttrNumber { type = AttrNumberType.HEALTH, baseValue = 100, floorLimit = 0, roofLimit = 100 },
			new AttrNumber { type = AttrNumberType.MOVESPEED, baseValue = 5, floorLimit = 0, roofLimit = 10 },
		};
		scene.attributes.booleans = new List<AttrBoolean> { new AttrBoolean { type = AttrBooleanType.STUN } };
		scene.manager = player.AddComponent<StatusEffectsManager>();
		player.AddComponent<PlayerControls>();
		scene.player = player.AddComponent<Player>();
		scene.player.se = se;
		scene.player.se2 = se2;

		scene.hud = Add<SEHUDManager>(null, "HUD");
		scene.hud.targetSEManager = scene.manager;
		// After MakePrefab, no Awake, Start or Update reaches it or its children. Instantiate of
		// it points each copy's icon and stack at the copy's own children, because those public
		// fields reference objects inside the copied hierarchy.
		SEHUD prefab = Add<SEHUD>(null, "SEHUD");
		prefab.gameObject.AddComponent<Image>();
		prefab.icon = Add<Image>(prefab.transform, "Icon");
		prefab.stack = Add<Text>(prefab.transform, "Stack");
		Host.MakePrefab(prefab.gameObject);
		scene.hud.SEHUDPrefab = prefab.gameObject;

		scene.hp = Add<UnitHP>(null, "HP");
		scene.hp.gameObject.AddComponent<Text>();
		scene.hp.owner = player.transform;
		scene.hp.attr = scene.attributes;
		return scene;
	}

	/// <summary>
	/// Runs this many frames with these keys held.
	/// </summary>
	public void Run(int frames, params KeyCode[] keys)
	{
		// The same keys are held in every frame of one run, so Input.GetKeyDown reports them only
		// in its first frame; zero frames run nothing.
		for (int i = 0; i < frames; i++)
			Host.Frame(DeltaTime, keys);
	}

	/// <summary>
	/// One line of state, read from the scripts' own fields.
	/// </summary>
	public string State()
	{
		Text label = hp.GetComponent<Text>();
		// Each icon prints as its target's name, its stack text in quotes and its fill to two
		// decimals, e.g. Poison(Clone) "2" 0.50.
		IEnumerable<string> icons = hud.SEHUDs.Select(icon => icon.targetSE.name + " \"" + icon.stack.text + "\" " + icon.icon.fillAmount.ToString("0.00"));
		return "frame " + Time.frameCount + ": x " + player.transform.position.x.ToString("0.00") + ", health " + attributes.health
			+ ", moveSpeed " + attributes.moveSpeed + ", stun " + attributes.stun + ", label \"" + label.text + "\" at y "
			+ hp.transform.position.y + ", HUD [" + string.Join(", ", icons) + "]";
	}

	/// <summary>
	/// The component joins Host's list at once but gets Awake only in the next frame; a null parent
	/// leaves the object at the root.
	/// </summary>
	private static T Add<T>(Transform parent, string name) where T : Component, new()
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent);
		return gameObject.AddComponent<T>();
	}

	private static StatusEffect Template(Transform database, string name, StatusEffectDurationType durationType, float duration, Color color)
	{
		StatusEffect template = Add<StatusEffect>(database, name);
		template.durationType = durationType;
		template.duration = duration;
		template.color = color;
		template.showHUD = true;
		return template;
	}

	private static void Stackable(StatusEffect template)
	{
		template.stackable = true;
		template.stackIncrease = 1;
		template.maxStacks = 3;
	}

	/// <summary>
	/// The effect is registered both as a child object and in myEffects; the tests reach effects
	/// through the list, e.g. Poison's damage as myEffects[0].
	/// </summary>
	private static T Effect<T>(StatusEffect parent, string name, ApplyMode mode) where T : Effect, new()
	{
		T effect = Add<T>(parent.transform, name);
		effect.mode = mode;
		parent.myEffects.Add(effect);
		return effect;
	}

	private static void Number(StatusEffect parent, string name, AttrNumberType target, EffectNumberType type, double value, bool permanent, ApplyMode mode)
	{
		EffectNumber effect = Effect<EffectNumber>(parent, name, mode);
		effect.targetAttr = target;
		effect.type = type;
		effect.value = value;
		effect.permanent = permanent;
	}
}
