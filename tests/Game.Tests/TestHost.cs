using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// What the tests share: a fresh player on the game's assets with its own save folder, the boot scene
/// as the example builds it, and the player's hands (keys, the menus' virtual buttons).
/// </summary>
public static class TestHost
{
	/// <summary>
	/// One step at 60 frames per second. Every Step and Run here advances by it, so 1 s is 60
	/// steps.
	/// </summary>
	public const float Frame = 1f / 60f;

	/// <summary>Where this test's player keeps its files (kept across a Reboot).</summary>
	public static string PersistentPath;

	/// <summary>A fresh engine on the game's assets, saves in a new temp folder.</summary>
	public static void Reset()
	{
		// A new GUID folder on every Reset, so no test reads another's saves. Reboot keeps this
		// path.
		PersistentPath = Path.Combine(Path.GetTempPath(), "GameTests-" + Guid.NewGuid().ToString("N"));
		Restart();
	}

	/// <summary>
	/// Rebuilds the engine and the menus' statics but leaves PersistentPath alone, so a Reboot
	/// finds the files the last run saved.
	/// </summary>
	static void Restart()
	{
		EngineHost.Reset();
		// the menus' static state outlives the scene
		MenuPanel.ClearMenuStack();
		MenuPanel.m_blockInputDueToError = false;
		UIManager.s_confirmActive = false;
		UIManager.s_pauseClosePending = false;
		BootScene.SetPaths(PersistentPath);
	}

	/// <summary>Boots the Game with its prefabs and runs the first frame.</summary>
	public static Game Boot()
	{
		Game game = BootScene.BuildGame();
		// One frame so the game's first update has run before a test looks at it.
		EngineHost.Step(Frame);
		return game;
	}

	/// <summary>Quits and starts the game again on the same saved files.</summary>
	public static Game Reboot()
	{
		Restart();
		return Boot();
	}

	/// <summary>Boots and runs frames until the profile (the serializer) is loaded.</summary>
	public static void BootAndLoadProfile()
	{
		Boot();
		RunUntil(() => Game.AcquireComponent<SaveLoadManager>().GetSerializer() != null, 10f);
	}

	/// <summary>Boots and brings up the title menu: the game leaves Starting for Paused and an input device is there.</summary>
	public static void BootToTitle()
	{
		BootAndLoadProfile();
		GamestateManager gm = Game.AcquireComponent<GamestateManager>();
		BootScene.BuildTitle();
		// Either state counts as on the way to the title. Anything else is forced back to Starting
		// so the title flow can run from there.
		if (gm.GetGamestate() != GamestateManager.Gamestate.Starting && gm.GetGamestate() != GamestateManager.Gamestate.Paused)
			gm.SetGamestate(GamestateManager.Gamestate.Starting);
		Tap("UI_ENTER");
		Game.AcquireComponent<UIManager>().ShowInputInitalization(false);
		// Alpha above 0.99 means the title has faded fully in. The extra 0.2 s lets input settle
		// before a test taps.
		RunUntil(() => Current(BootScene.TitleMenu) != null && Current(BootScene.TitleMenu).GetComponent<UIWidget>().alpha > 0.99f, 5f);
		EngineHost.Run(0.2f, Frame);
	}

	/// <summary>The example's start: the boot scene with the title zone and the logos, each level built as it loads; a key skips
	/// the logos, the next makes the keyboard player 1's device and the title menu shows.</summary>
	public static void StartToTitle()
	{
		Reset();
		BootScene.BuildBoot();
		// The keys only count once the game has reached Loading.
		RunUntil(() => GamestateManager.Instance.GetGamestate() == GamestateManager.Gamestate.Loading, 2f);
		// The first Return skips the logos, and the second makes the keyboard player 1's device.
		TapKey(KeyCode.Return);
		TapKey(KeyCode.Return);
		RunUntil(() => Current(BootScene.TitleMenu) != null && Showing() == Current(BootScene.TitleMenu), 2f);
		EngineHost.Run(0.5f, Frame);
	}

	/// <summary>Taps a key for one frame, then runs one more.</summary>
	public static void TapKey(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Step(Frame);
		EngineHost.SetKey(key, false);
		EngineHost.Step(Frame);
	}

	/// <summary>What the game logs while the steps run.</summary>
	public static string Log(Action steps)
	{
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		// Console output goes to the buffer while the steps run. The finally puts the real console
		// back even if a step throws.
		Console.SetOut(log);
		try
		{
			steps();
		}
		finally
		{
			Console.SetOut(stdout);
		}
		return log.ToString();
	}

	/// <summary>
	/// The condition is checked before each step, so one already true runs no frame. The limit is
	/// seconds / Frame steps, e.g. 10 s is 600. The final check lets a condition met on the last
	/// step pass.
	/// </summary>
	public static void RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += Frame)
			EngineHost.Step(Frame);
		if (!done())
			throw new TimeoutException("condition not met in " + seconds + " s");
	}

	/// <summary>Presses a virtual button (UI_ENTER, CANCEL, UI_UP, UI_DOWN, UI_LEFT, UI_RIGHT) for one frame, then lets the UI settle.</summary>
	public static void Tap(string button)
	{
		EngineHost.SetButton(button, true);
		EngineHost.Step(Frame);
		EngineHost.SetButton(button, false);
		// Released after one frame, then 0.5 s so the menu's transition ends before the next tap.
		EngineHost.Run(0.5f, Frame);
	}

	/// <summary>Moves the selection of the showing menu (up to the top, then down) to the option whose label shows this text.</summary>
	public static void Select(string text)
	{
		// Climbs until the selection stops moving, which means the top, or until the text is
		// found. Then it walks down. Each pass is capped at 20 taps, so a wrapping menu can't loop
		// forever.
		for (int i = 0; i < 20 && SelectedText() != text; i++)
		{
			GameObject before = UICamera.selectedObject;
			Tap("UI_UP");
			if (UICamera.selectedObject == before)
				break;
		}
		for (int i = 0; i < 20 && SelectedText() != text; i++)
			Tap("UI_DOWN");
		if (SelectedText() != text)
			throw new InvalidOperationException("no option \"" + text + "\" in " + string.Join(", ", Texts(Showing())));
	}

	/// <summary>Selects the option whose label shows this text and presses UI_ENTER.</summary>
	public static void Choose(string text)
	{
		Select(text);
		Tap("UI_ENTER");
	}

	static string SelectedText()
	{
		GameObject selected = UICamera.selectedObject;
		if (selected == null)
			return null;
		MenuButton button = selected.GetComponent<MenuButton>();
		if (button != null)
			return button.m_label.text;
		MenuSlider slider = selected.GetComponent<MenuSlider>();
		if (slider != null)
			return slider.m_title.text;
		MenuList list = selected.GetComponent<MenuList>();
		return list != null ? list.m_title.text : null;
	}

	/// <summary>The menus under the UI root, hidden ones too.</summary>
	static MenuPanel[] Menus()
	{
		return Game.AcquireComponent<UIManager>().m_root.GetComponentsInChildren<MenuPanel>(true);
	}

	/// <summary>The instance of a menu prefab (the last one made), or null.</summary>
	public static MenuPanel Current(MenuPanel prefab)
	{
		MenuPanel found = null;
		foreach (MenuPanel p in Menus())
			if (p.name == prefab.name + "(Clone)")
				found = p;
		return found;
	}

	/// <summary>The menu the player sees: the visible panel (a confirm dialog before the menu under it).</summary>
	public static MenuPanel Showing()
	{
		MenuPanel found = null;
		foreach (MenuPanel p in Menus())
			if (p.gameObject.activeInHierarchy && p.GetComponent<UIWidget>().alpha > 0.5f && (found == null || p.name.Contains("Confirm")))
				found = p;
		return found;
	}

	/// <summary>The texts of the option labels of a menu, in order.</summary>
	public static List<string> Texts(MenuPanel panel)
	{
		List<string> texts = new List<string>();
		// A null panel gives an empty list, so Texts(Showing()) still works when no menu shows.
		if (panel == null)
			return texts;
		foreach (Transform item in panel.m_menu.GetChildList())
		{
			MenuButton button = item.GetComponent<MenuButton>();
			MenuSlider slider = item.GetComponent<MenuSlider>();
			MenuList list = item.GetComponent<MenuList>();
			if (button != null)
				texts.Add(button.m_label.text);
			else if (slider != null)
				texts.Add(slider.m_title.text);
			else if (list != null)
				texts.Add(list.m_title.text);
		}
		return texts;
	}


	// ----- the world: actors, characters and trigger volumes -----

	// An actor the triggers react to: tagged CanTrigger, with a collider and a kinematic rigidbody for trigger messages
	public static GameObject MakeActor(string name, Vector3 position)
	{
		GameObject actor = new GameObject(name);
		actor.tag = "CanTrigger";
		actor.transform.position = position;
		actor.AddComponent<BoxCollider>();
		// Trigger messages need a rigidbody on one of the pair. Kinematic so gravity doesn't move
		// the actor the tests place.
		actor.AddComponent<Rigidbody>().isKinematic = true;
		return actor;
	}

	// A character on its motor (capsule, rigidbody, animator) and its animation controller, on the Player layer
	public static T MakeCharacter<T>(string name, Vector3 position) where T : CharacterAnimBase
	{
		GameObject actor = new GameObject(name);
		actor.tag = "CanTrigger";
		actor.layer = LayerMask.NameToLayer("Player");
		actor.transform.position = position;
		actor.AddComponent<ActorController>();
		return actor.AddComponent<T>();
	}

	// The girl and the fox, registered as the players
	public static void MakePlayers(out GameObject girl, out GameObject fox, Vector3 position)
	{
		girl = MakeActor("Girl", position);
		girl.AddComponent<AttachmentNodes>();
		girl.AddComponent<Inventory>();
		fox = MakeActor("Fox", position);
		GamestateManager.Instance.SetPlayer(ActorType.Girl, girl);
		GamestateManager.Instance.SetPlayer(ActorType.Companion, fox);
	}

	// The girl on a ground, as a level holds her to take hold of things: her capsule on the motor, the animator and her
	// animation controller, attachment nodes, inventory and interaction, registered as the girl
	public static GameObject MakeInteractingGirl()
	{
		GameObject ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(50f, 1f, 10f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);

		GameObject girl = new GameObject("Girl");
		girl.layer = LayerMask.NameToLayer("Player");
		// Faces +x.
		girl.transform.rotation = Quaternion.LookRotation(Vector3.right);
		girl.AddComponent<Animator>();
		CapsuleCollider capsule = girl.AddComponent<CapsuleCollider>();
		capsule.height = 1.5f;
		capsule.radius = 0.3f;
		// The center sits at half the height, 0.75, so the capsule's bottom rests on the ground's
		// top face at y 0 (box at -0.5, height 1).
		capsule.center = new Vector3(0f, 0.75f, 0f);
		girl.AddComponent<Rigidbody>();
		girl.AddComponent<ActorController>();
		girl.AddComponent<GirlAnimController>();
		girl.AddComponent<AttachmentNodes>();
		girl.AddComponent<Inventory>();
		girl.AddComponent<ActorInteraction>();
		GamestateManager.Instance.SetPlayer(ActorType.Girl, girl);
		return girl;
	}

	// An object's interaction handle: a child trigger volume of the given size and type
	public static InteractionTrigger MakeInteraction(GameObject owner, InteractionType type, Vector3 size)
	{
		GameObject handle = new GameObject(type.ToString());
		handle.transform.parent = owner.transform;
		handle.transform.localPosition = Vector3.zero;
		BoxCollider volume = handle.AddComponent<BoxCollider>();
		volume.size = size;
		volume.isTrigger = true;
		InteractionTrigger trigger = handle.AddComponent<InteractionTrigger>();
		trigger.m_interactionType = type;
		trigger.m_playerAnimParameter = trigger.m_objectAnimParameter = "";   // as the scene serializes them
		return trigger;
	}

	// A box trigger volume that any actor engages
	public static T MakeTrigger<T>(Vector3 position, Vector3 size) where T : TriggerBase
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.layer = LayerMask.NameToLayer("Triggers");
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		T trigger = go.AddComponent<T>();
		// A bit mask with the Anything bit set, so the trigger engages any actor.
		trigger.m_exclusiveToActorType = (ActorType)(1 << (int)ActorType.Anything);
		return trigger;
	}
}
