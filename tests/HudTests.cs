/*
 * Checks the HUD against a running server. The lobby builder wires money, level and experience
 * controls, plus a menu and an exit button, under a UI root. Slot registers and opens a slot game
 * that gets the same buttons and a three-page pay table. Tests boot into the lobby, call server
 * routes or send clicks and the Escape key, then compare labels, fill amounts, open windows and
 * the loaded scene. Helpers step the engine around each click and key press so the reacting code
 * has run before any assertion reads its result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD (money, level, experience, menu, exit), the pay table, the exit dialog and the back key.
/// </summary>
public class HudTests : GameTest
{
	UILabel money, level;
	UISprite experience;
	UIHudMenuButton menu;
	GameObject exitButton;

	/// <summary>
	/// Registered before Boot loads the lobby; the settings prefab is the window the test expects
	/// the SETTINGS item to open.
	/// </summary>
	public HudTests()
	{
		EngineHost.RegisterScene("lobby", Lobby);
		EngineHost.RegisterResource("prefabs/SettingsWindow", EngineHost.NewPrefab("SettingsWindow"));
	}

	/// <summary>The lobby's UI root with its camera and HUD, woken at once as a loaded scene is.</summary>
	void Lobby()
	{
		GameObject root = new GameObject("UI Root");
		// Inactive while the controls are added and their label fields set, so their startup code
		// runs only after wiring, when SetActive(true) is called.
		root.SetActive(false);
		root.AddComponent<UICamera>();
		money = Child<UILabel>("Money", Child<UIHudMoneyControl>("HudMoney", root).gameObject);
		money.transform.parent.GetComponent<UIHudMoneyControl>().labelMoney = money;
		level = Child<UILabel>("Level", Child<UIHudLevelControl>("HudLevel", root).gameObject);
		level.transform.parent.GetComponent<UIHudLevelControl>().labelLevel = level;
		experience = Child<UISprite>("Bar", Child<UIHudExperienceControl>("HudExp", root).gameObject);
		experience.transform.parent.GetComponent<UIHudExperienceControl>().experienceSprite = experience;
		Buttons(root, UIHudExitButton.EExitLobbyButton.exit);
		root.SetActive(true);
	}

	/// <summary>The menu button with its pop-up (one template item) and the exit button.</summary>
	void Buttons(GameObject root, UIHudExitButton.EExitLobbyButton exitState)
	{
		menu = Child<UIHudMenuButton>("Menu", root);
		menu.popupMenuTransform = Child<Transform>("Popup", menu.gameObject);
		UIButton item = Child<UIButton>("Item", menu.popupMenuTransform.gameObject);
		// The item's click calls the menu's OnMenuItemClick with the item's own transform as the
		// argument.
		item.onClick.Add(new EventDelegate(menu, "OnMenuItemClick") { parameters = new[] { new EventDelegate.Parameter(item.transform, null) } });
		Child<UILabel>("Label", item.gameObject);
		// This single item is the template; MenuItems later reads one label per entry from the
		// popup.
		menu.popupItemTransform = item.transform;

		UIHudExitButton exit = Child<UIHudExitButton>("Exit", root);
		// The exit state chosen here (exit in the lobby, lobby in a game) decides what the exit
		// button does.
		exit.currentState = exitState;
		exitButton = exit.gameObject;
	}

	/// <summary>Slot game 1 with the HUD buttons and a pay table of three pages, then loaded.</summary>
	SlotScene Slot()
	{
		// Registered as game 1 under the scene name red_slot; Open must succeed before the test
		// continues.
		SlotScene s = SlotScene.Register("red_slot", 1);
		s.pay_table = EngineHost.NewPrefab("PayTable");
		s.pay_table.AddComponent<UIPanel>();
		UIPayTable table = s.pay_table.AddComponent<UIPayTable>();
		// Pages are made as prefab children so they are copied along with the pay table.
		table.pages = Enumerable.Range(0, 3).Select(i => Child<Transform>("Page" + i, s.pay_table, true)).ToArray();
		table.buttonPrev = Button("Prev", s.pay_table, table, "OnPrevClick");
		table.buttonNext = Button("Next", s.pay_table, table, "OnNextClick");
		// Runs once the slot scene is built and adds the menu and exit button to its root, so menu
		// and exitButton then point at the game's copies.
		s.onBuild = x => Buttons(x.root, UIHudExitButton.EExitLobbyButton.lobby);
		Assert.True(s.Open());
		return s;
	}

	static T Child<T>(string name, GameObject parent, bool asset = false) where T : Component
	{
		// asset picks a prefab child, which is copied with its parent, instead of a plain scene
		// object; an existing component of type T is reused rather than added twice.
		GameObject go = asset ? EngineHost.NewPrefab(name, parent.transform) : new GameObject(name);
		go.transform.parent = parent.transform;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method)
	{
		UIButton b = Child<UIButton>(name, parent, true);
		b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	static void Click(GameObject button)
	{
		// The frame before the press lets pending startup code run, and the frame after lets the
		// click's effects land.
		EngineHost.Step();
		button.SendMessage("OnPress", true);
		button.SendMessage("OnPress", false);
		EngineHost.Step();
	}

	void Back()
	{
		// Two frames follow the key so that both the key check and whatever it opens or loads have
		// run.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		EngineHost.Step();
	}

	string[] MenuItems()
	{
		Click(menu.gameObject);
		Assert.True(menu.popupMenuTransform.gameObject.activeSelf);
		// Returns the text of every label under the popup, in hierarchy order.
		return menu.popupMenuTransform.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
	}

	static T Live<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	JSON Reply(string path, params (string key, object value)[] form)
	{
		RequestData reply = null;
		// The reply arrives through the callback; the wait gives up after 10 seconds.
		GameServer.current.Request(path, "POST", form.ToDictionary(f => f.key, f => f.value), r => reply = r);
		Assert.True(EngineHost.RunUntil(() => reply != null, 10f));
		Assert.True(reply.isSuccess);
		// Only the reply's player object is returned, in the form Player.UpdatePlayer takes.
		return reply.Result.ToJSON("player");
	}

	[Fact]
	public void HudShowsThePlayerAndFollowsItsChanges()
	{
		Boot();
		Assert.Equal("$ 10000", money.text);
		Assert.Equal("1", level.text);
		Assert.Equal(0f, experience.fillAmount);

		// A paid spin of 150 coins: the balance drops at once, 150 experience reach level 2 (100..300).
		Player.UpdatePlayer(Reply("games/spin", ("game_id", 1), ("bet", 10), ("lines", 15)));
		Assert.Equal("$ 9850", money.text);
		Assert.Equal("2", level.text);
		EngineHost.RunFor(1f);
		// Level 2 spans 100 to 300 experience, so 150 fills (150 − 100) / (300 − 100) = 0.25 of
		// the bar once the bar has animated.
		Assert.Equal(0.25f, experience.fillAmount, 3);

		// The bonus collect adds 250: the balance counts up to it.
		Player.UpdatePlayer(Reply("bonus/collect"));
		EngineHost.RunFor(0.3f);
		// Skips the "$ " prefix; the value read mid-count must lie strictly between 9850 and
		// 10100.
		float shown = float.Parse(money.text.Substring(2));
		Assert.InRange(shown, 9851f, 10099f);
		EngineHost.RunFor(0.5f);
		Assert.Equal("$ 10100", money.text);
	}

	[Fact]
	public void MenuListsSettingsInTheLobbyAndThePayTableInAGame()
	{
		Boot();
		Assert.Equal(new[] { "SETTINGS" }, MenuItems());
		menu.popupItemTransform.SendMessage("OnClick");
		EngineHost.Step();
		Assert.False(menu.popupMenuTransform.gameObject.activeSelf);
		// The settings window is expected as the newest child of the UI camera.
		Assert.Equal("SettingsWindow(Clone)", UICamera.currentCamera.transform.GetChild(UICamera.currentCamera.transform.childCount - 1).name);

		Slot();
		Assert.Equal(new[] { "SETTINGS", "PAY TABLE" }, MenuItems());
		// The last label is PAY TABLE; its parent is the clickable item.
		menu.popupMenuTransform.GetComponentsInChildren<UILabel>().Last().transform.parent.SendMessage("OnClick");
		UIPayTable table = Live<UIPayTable>();
		Assert.Same(UICamera.currentCamera.transform, table.transform.parent);
		// Three Next clicks stop at page 2 and three Prev clicks stop at page 0. The extra click
		// at each end changes nothing, and the button that would go past an end is disabled.
		foreach (var (button, page, prev, next) in new[] { ("Next", 1, true, true), ("Next", 2, true, false),
			("Next", 2, true, false), ("Prev", 1, true, true), ("Prev", 0, false, true), ("Prev", 0, false, true) })
		{
			table.transform.Find(button).SendMessage("OnClick");
			Assert.Equal(page, Enumerable.Range(0, 3).Single(i => table.pages[i].gameObject.activeSelf));
			Assert.Equal((prev, next), (table.buttonPrev.isEnabled, table.buttonNext.isEnabled));
		}
	}

	[Fact]
	public void ExitButtonInAGameGoesBackToTheLobby()
	{
		Boot();
		Slot();
		Click(exitButton);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "lobby", 10f));
	}

	[Fact]
	public void BackKeyInTheLobbyAsksToExit()
	{
		Boot();
		GameObject dialog = EngineHost.NewPrefab("ExitConfirm");
		UIConfirmExitDialog d = dialog.AddComponent<UIConfirmExitDialog>();
		Button("Exit", dialog, d, "OnExitClick");
		Button("Cancel", dialog, d, "OnCancelClick");
		game.ExitConfirmWindow = dialog;

		// The first Escape opens the dialog and the second closes it.
		Back();
		Assert.NotNull(Live<UIConfirmExitDialog>());
		Back();
		Assert.Null(Live<UIConfirmExitDialog>());
		Back();
		Live<UIConfirmExitDialog>().transform.Find("Cancel").SendMessage("OnClick");
		EngineHost.Step();
		Assert.Null(Live<UIConfirmExitDialog>());
		Assert.False(EngineHost.QuitRequested);
		Back();
		// Exit asks the engine to quit without leaving the lobby.
		Live<UIConfirmExitDialog>().transform.Find("Exit").SendMessage("OnClick");
		Assert.True(EngineHost.QuitRequested);
		Assert.Equal("lobby", Application.loadedLevelName);
	}

	[Fact]
	public void BackKeyElsewhereReturnsToTheLobbyUnlessOnTheWheelOrLocked()
	{
		Boot();
		// The wheel scene is left empty: its screen locks the buttons, which would hide the check.
		Game.LoadWheel();
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "daily_bonus_wheel", 10f));
		Back();
		EngineHost.RunFor(1f);
		Assert.Equal("daily_bonus_wheel", Application.loadedLevelName);

		SlotScene s = Slot();
		// During the spin the exit button's collider is off and Escape is ignored; only once the
		// collider is back does Escape load the lobby.
		SlotScene.Tap(s.spin);
		EngineHost.Step();
		Back();
		Assert.False(exitButton.collider.enabled);
		EngineHost.RunFor(1f);
		Assert.Equal("red_slot", Application.loadedLevelName);
		Assert.True(EngineHost.RunUntil(() => exitButton.collider.enabled, 20f));
		Back();
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "lobby", 10f));
	}
}
