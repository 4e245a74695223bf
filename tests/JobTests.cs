/*
 * Scenario tests that drive a fresh ExampleScene with key presses and idle frames, then check
 * attributes, active effects, HUD icons, the health label and the log. At 0.1 s a frame, durations
 * show up as frame counts. Log stamps follow from Build's idle frame plus two frames per Press.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, through the example's scene and frames.
/// </summary>
public class JobTests
{
	/// <summary>
	/// The idle frame runs every Awake and Start, so the first key press lands in frame 2.
	/// </summary>
	private static ExampleScene Build(string se, string se2)
	{
		ExampleScene scene = ExampleScene.Build(se, se2);
		scene.Run(1);
		return scene;
	}

	/// <summary>
	/// Holds the key for one frame, then releases it for one.
	/// </summary>
	private static void Press(ExampleScene scene, KeyCode key)
	{
		// GetKeyDown needs the key absent in the previous frame, so the release frame lets the
		// next Press count as a new press.
		scene.Run(1, key);
		scene.Run(1);
	}

	[Fact]
	public void ApplyANamedEffect()
	{
		ExampleScene scene = Build("Poison", "Nope");
		Press(scene, KeyCode.Y);
		Assert.Empty(scene.manager.statusEffects);
		// Build is frame 1, the Y press frames 2–3 and the T press frame 4, hence the stamp 4 in
		// the log.
		Press(scene, KeyCode.T);
		StatusEffect poison = Assert.Single(scene.manager.statusEffects);
		Assert.Equal("Poison(Clone)", poison.name);
		Assert.Equal(StatusEffectDatabase.instance.SEs[0].GetID(), poison.GetID());
		Assert.NotEqual(0, poison.GetID());
		Assert.Contains("Player, 4: Added Poison(Clone)", scene.debugger.logs);
		Assert.Equal(95, scene.attributes.health);
	}

	[Fact]
	public void DurationsEndInstantAndOvertimeEffectsButNotPermanentOnes()
	{
		ExampleScene scene = Build("Heal", "Stun");
		scene.Run(1, KeyCode.T);
		Assert.Contains("Player, 2: Added Heal(Clone)\nPlayer, 2: Removed Heal(Clone)", scene.debugger.logs);
		Assert.Empty(scene.manager.statusEffects);
		Press(scene, KeyCode.Y);
		// Stun entered in frame 3; by frame 22, 1.9 s of its 2 s, it is still active, and three
		// frames later it has ended.
		scene.Run(18);
		Assert.Single(scene.manager.statusEffects);
		scene.Run(3);
		Assert.Empty(scene.manager.statusEffects);
		Assert.False(scene.attributes.stun);
		scene = Build("Curse", "Stun");
		scene.Run(1, KeyCode.T);
		scene.Run(100);
		Assert.Contains(scene.manager.statusEffects, se => se.name == "Curse(Clone)");
	}

	[Fact]
	public void TicksOnEntryEveryDelayAndOnLeave()
	{
		ExampleScene scene = Build("Poison", "Stun");
		scene.Run(1, KeyCode.T);
		Assert.Equal(95, scene.attributes.health);
		// The entry tick took 5 in frame 2; the next comes ten frames (1 s) later, in frame 12.
		scene.Run(9);
		Assert.Equal(95, scene.attributes.health);
		scene.Run(1);
		Assert.Equal(90, scene.attributes.health);
		// Frames 22, 32 and 42 tick health down to 75. The next two frames take the last 5 as the
		// effect leaves, and the permanent damage has moved the base value as well.
		scene.Run(30);
		Assert.Equal(75, scene.attributes.health);
		Assert.Single(scene.manager.statusEffects);
		scene.Run(2);
		Assert.Equal(70, scene.attributes.health);
		Assert.Equal(70, scene.attributes.numbers[0].baseValue);
		Assert.Empty(scene.manager.statusEffects);
		// A refresh restarts a temporary tick effect from its base value.
		scene = Build("Poison", "Stun");
		// Edits to a database template reach instances made afterwards, since Instantiate copies
		// public fields when it is called.
		StatusEffect template = StatusEffectDatabase.instance.SEs[0];
		template.stackable = false;
		template.refreshable = true;
		((EffectNumber)template.myEffects[0]).permanent = false;
		Press(scene, KeyCode.T);
		// Ticks in frames 12 and 22 take health from 95 to 85.
		scene.Run(20);
		Assert.Equal(85, scene.attributes.health);
		Press(scene, KeyCode.T);
		Assert.Equal(95, scene.attributes.health);
	}

	[Fact]
	public void ReceivingAnActiveEffectStacksAndRefreshesIt()
	{
		ExampleScene scene = Build("Slow", "Stun");
		Press(scene, KeyCode.T);
		Assert.Equal(2.5, scene.attributes.moveSpeed);
		scene.Run(5);
		Press(scene, KeyCode.T);
		StatusEffect slow = Assert.Single(scene.manager.statusEffects);
		Assert.Equal(2, slow.currentStacks);
		// Two stacks: 5 × 0.5 × 0.5.
		Assert.Equal(1.25, scene.attributes.moveSpeed);
		Assert.Equal(0.1f, slow.timerDuration);
		Press(scene, KeyCode.T);
		Press(scene, KeyCode.T);
		// Four presses stop at maxStacks 3: 5 × 0.5³ = 0.625.
		Assert.Equal(3, slow.currentStacks);
		Assert.Equal(0.625, scene.attributes.moveSpeed);
		Assert.Single(scene.manager.statusEffects);
		Assert.Contains("Double SE", scene.debugger.logs);
		// A stack increase of 2 counts twice in temporary and permanent entry effects.
		scene = Build("Slow", "Poison");
		StatusEffectDatabase.instance.SEs[1].stackIncrease = 2;
		StatusEffect poison = StatusEffectDatabase.instance.SEs[0];
		poison.stackIncrease = 2;
		poison.useTicks = false;
		poison.myEffects[0].mode = ApplyMode.ENTRY;
		Press(scene, KeyCode.T);
		Press(scene, KeyCode.T);
		// One receipt plus an increase of 2 reaches the cap of 3 stacks, giving 0.625 again.
		Assert.Equal(0.625, scene.attributes.moveSpeed);
		Press(scene, KeyCode.Y);
		Press(scene, KeyCode.Y);
		// Entry damage is 5, then 10 for the second receipt with its increase of 2: 100 − 15 = 85.
		Assert.Equal(85, scene.attributes.health);
	}

	[Fact]
	public void AttributesApplyMultipliersBeforeSumsAndPermanentChangesToTheBase()
	{
		ExampleScene scene = Build("Slow", "Curse");
		Press(scene, KeyCode.T);
		Press(scene, KeyCode.Y);
		// Slow halves 5 to 2.5, then Chill's sum of −1 gives 1.5; Curse's −1 is permanent, so the
		// base follows it.
		Assert.Equal(5 * 0.5 - 1, scene.attributes.moveSpeed);
		Assert.Equal(99, scene.attributes.health);
		Assert.Equal(99, scene.attributes.numbers[0].baseValue);
	}

	[Fact]
	public void NestedEffectIsSentOnEntryAndFreedWithItsParent()
	{
		ExampleScene scene = Build("Curse", "Stun");
		Press(scene, KeyCode.T);
		StatusEffect chill = scene.manager.statusEffects.Single(se => se.name == "Chill");
		Assert.Equal(4, scene.attributes.moveSpeed);
		// 25 frames pass Chill's 2 s duration; the Chill object outlives its removal until its
		// parent is purged.
		scene.Run(25);
		Assert.DoesNotContain(chill, scene.manager.statusEffects);
		Assert.Equal(5, scene.attributes.moveSpeed);
		Assert.True(chill);
		Assert.False(chill.canDestroy);
		Press(scene, KeyCode.P);
		Assert.Empty(scene.manager.statusEffects);
		Assert.True(chill.canDestroy);
		Assert.Null(chill.transform.parent);
	}

	[Fact]
	public void PurgeRemovesTheFirstEffectWithoutLeaveAndReapplyRecomputes()
	{
		ExampleScene scene = Build("Poison", "Slow");
		Press(scene, KeyCode.P);
		Assert.Equal(100, scene.attributes.health);
		Press(scene, KeyCode.T);
		Press(scene, KeyCode.Y);
		// P drops Poison, the first effect, and health stays at 95, so no leave tick ran.
		Press(scene, KeyCode.P);
		StatusEffect slow = Assert.Single(scene.manager.statusEffects);
		Assert.Equal(95, scene.attributes.health);
		((EffectNumber)slow.myEffects[0]).value = 0.2;
		// The edited value belongs to this clone only; R recomputes from it: 5 × 0.2 = 1.
		Press(scene, KeyCode.R);
		Assert.Equal(1, scene.attributes.moveSpeed, 6);
	}

	[Fact]
	public void MovementFollowsTheKeysAndMoveSpeed()
	{
		ExampleScene scene = Build("Slow", "Stun");
		// Two frames at 0.5 each; opposite arrows then cancel, and one frame of A goes back 0.5.
		scene.Run(2, KeyCode.D);
		Assert.Equal(1f, scene.player.transform.position.x, 5);
		scene.Run(2, KeyCode.RightArrow, KeyCode.LeftArrow);
		scene.Run(1, KeyCode.A);
		Assert.Equal(0.5f, scene.player.transform.position.x, 5);
		Press(scene, KeyCode.T);
		// Slow halves the step to 0.25; under Stun, D moves nothing.
		scene.Run(1, KeyCode.D);
		Assert.Equal(0.75f, scene.player.transform.position.x, 5);
		Press(scene, KeyCode.Y);
		scene.Run(3, KeyCode.D);
		Assert.Equal(0.75f, scene.player.transform.position.x, 5);
	}

	[Fact]
	public void HUDShowsAnIconPerEffectUntilItIsRemoved()
	{
		ExampleScene scene = Build("Poison", "Curse");
		Press(scene, KeyCode.T);
		SEHUD poison = Assert.Single(scene.hud.SEHUDs);
		Assert.Equal(new Color(0, 1, 0, 1), poison.icon.color);
		Assert.Equal("", poison.stack.text);
		// From entry in frame 2 to frame 22 is 2 s of Poison's 4, leaving half the fill.
		scene.Run(19);
		Assert.Equal(0.5f, poison.icon.fillAmount, 5);
		Press(scene, KeyCode.T);
		Assert.Equal("2", poison.stack.text);
		Press(scene, KeyCode.Y);
		SEHUD curse = scene.hud.SEHUDs.Single(icon => icon.targetSE.name == "Curse(Clone)");
		Assert.NotNull(curse.icon.sprite);
		Assert.Same(curse.icon.sprite, curse.GetComponent<Image>().sprite);
		Assert.Equal(3, scene.hud.SEHUDs.Count);
		// Only Curse's icon remains, and Poison's icon object has been destroyed.
		scene.Run(30);
		Assert.Single(scene.hud.SEHUDs);
		Assert.False(poison);
	}

	[Fact]
	public void HealthLabelFollowsItsOwner()
	{
		ExampleScene scene = Build("Poison", "Stun");
		// T is held in both frames but counts once, as GetKeyDown sees it only in the first.
		scene.Run(2, KeyCode.D, KeyCode.T);
		Assert.Equal(scene.player.transform.position.x, scene.hp.transform.position.x);
		Assert.Equal(1.5f, scene.hp.transform.position.y);
		Assert.Equal("95", scene.hp.GetComponent<Text>().text);
	}

	[Fact]
	public void DebugLogIsStampedKeptAndPrintedWithShowDebug()
	{
		ExampleScene scene = Build("Poison", "Stun");
		StringWriter printed = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(printed);
		Press(scene, KeyCode.T);
		scene.debugger.showDebug = false;
		Press(scene, KeyCode.Y);
		System.Console.SetOut(console);
		// Only the first line reached the console, as showDebug was off for the second, while logs
		// keep both. Removing \r allows Windows line ends.
		Assert.Equal("Player, 2: Added Poison(Clone)\n", printed.ToString().Replace("\r", ""));
		Assert.StartsWith("Player, 2: Added Poison(Clone)\nPlayer, 4: Added Stun(Clone)\n", scene.debugger.logs);
	}
}
