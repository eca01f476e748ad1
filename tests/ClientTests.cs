/*
 * Tests client-side scripts one at a time. Each test builds only the game objects and fields a
 * script uses, drives it by direct calls, engine messages or frames, and checks the result.
 * Client() resets the engine, starts Bolt as a client and installs a listener that records the
 * events the client sends; the ready test and the bonus-tap test read that record. Controls()
 * builds a ControlButtons with two draggable control buttons, shared by the input, bonus-list and
 * layout tests. Later tests cover sounds, shadows, slots, chat, coins, effects, cryptography and
 * session tokens.
 */
using System.Collections.Generic;
using Bolt;
using UdpKit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ClientTests
{
	/// <summary>
	/// Records each PlayerReadyEvent and BonusTapEvent that reaches this listener, in order, so a
	/// test can assert exactly what the client sent.
	/// </summary>
	class Server : GlobalEventListener
	{
		public List<Bolt.Event> events = new List<Bolt.Event>();

		public override void OnEvent(PlayerReadyEvent evnt)
		{
			events.Add(evnt);
		}

		public override void OnEvent(BonusTapEvent evnt)
		{
			events.Add(evnt);
		}
	}

	static Server Client()
	{
		// Reset comes first because it shuts Bolt down and clears stored prefs, which would
		// otherwise carry over from the previous test.
		Game.Reset();
		BoltLauncher.StartClient();
		return new GameObject("Server").AddComponent<Server>();
	}

	/// <summary>
	/// The two control buttons are anchored at (0, 10) and (1, 10), so the layout test can tell
	/// them apart and see both moves and resets.
	/// </summary>
	static ControlButtons Controls()
	{
		ControlButtons controls = new GameObject("Controls").AddComponent<ControlButtons>();
		controls.bonuses = new GameObject("Bonuses");
		controls.button = new GameObject("OpenBonuses");
		controls.acceptButton = new GameObject("Accept");
		controls.openBonusesAnim = controls.gameObject.AddComponent<Animator>();
		controls.controlButtons = new List<Button>();
		for (int i = 0; i < 2; i++)
		{
			GameObject button = new GameObject("Control");
			button.AddComponent<RectTransform>().anchoredPosition = new Vector2(i, 10f);
			button.AddComponent<ControlSettings>();
			controls.controlButtons.Add(button.AddComponent<Button>());
		}
		return controls;
	}

	/// <summary>
	/// Reads the first RectTransform on control button i, which is the one Controls() added.
	/// </summary>
	static Vector2 Position(ControlButtons controls, int i)
	{
		return controls.controlButtons[i].GetComponent<RectTransform>().anchoredPosition;
	}

	[Fact]
	public void ClientSendsReadyWithTheStoredToken()
	{
		Server server = Client();
		// The token is stored before the callbacks exist; one frame later the player list must be
		// hidden, and exactly one ready event must carry that token.
		PlayerPrefs.SetString("token", "token-alice");
		ServerCallbacks callbacks = new GameObject("ServerCallbacks").AddComponent<ServerCallbacks>();
		callbacks.playerList = new GameObject("PlayerList").AddComponent<Text>();
		Host.Frame(0.02f);

		Assert.False(callbacks.playerList.gameObject.activeSelf);
		Assert.Equal("token-alice", Assert.IsType<PlayerReadyEvent>(Assert.Single(server.events)).token);
	}

	[Fact]
	public void ControlButtonsDriveTheInputOutsideSettingsMode()
	{
		Client();
		ControlButtons controls = Controls();
		controls.Move(1);
		controls.Jump(true);
		controls.Kick(true);
		controls.KickUp(true);
		controls.BlockJump(true);
		// With the jump blocked, Jump(true) reads false; releasing the block lets the held jump
		// through, and TapBonus(7) fills bonus slot 0.
		Assert.Equal(new object[] { 1, false, true, true }, new object[] { ButtonsInput.GetMoveValue(), ButtonsInput.GetJumpBool(), ButtonsInput.GetKickBool(), ButtonsInput.GetKickUpBool() });
		controls.BlockJump(false);
		Assert.True(ButtonsInput.GetJumpBool());
		ButtonsInput.TapBonus(7);
		Assert.Equal(7, ButtonsInput.GetBonus(0));

		// ButtonSettings switches to settings mode, where every control call below, including the
		// new block, leaves the input as it was: 1, true, true, true.
		controls.ButtonSettings();
		controls.Move(-1);
		controls.Jump(false);
		controls.Kick(false);
		controls.KickUp(false);
		controls.BlockJump(true);
		Assert.Equal(new object[] { 1, true, true, true }, new object[] { ButtonsInput.GetMoveValue(), ButtonsInput.GetJumpBool(), ButtonsInput.GetKickBool(), ButtonsInput.GetKickUpBool() });
	}

	[Fact]
	public void TappedBonusIsSentWithItsTypeAndTheListCloses()
	{
		Server server = Client();
		ControlButtons controls = Controls();
		Bonus bonus = new GameObject("Bonus").AddComponent<Bonus>();
		bonus.BonusId = 7;
		bonus.bonusType = Bonus.BonusType.Freezed;
		bonus.isLegendary = true;
		bonus.gameObject.AddComponent<Button>();
		controls.TapBonus(bonus.gameObject);

		// Tapping a bonus sends one BonusTapEvent carrying its id, its type as an int and its
		// legendary flag; it then disables that bonus's button, shows the open button and hides
		// the list.
		BonusTapEvent tap = Assert.IsType<BonusTapEvent>(Assert.Single(server.events));
		Assert.Equal(new object[] { 7, (int)Bonus.BonusType.Freezed, true }, new object[] { tap.BonusId, tap.BonusType, tap.isLegendary });
		Assert.False(bonus.GetComponent<Button>().interactable);
		Assert.True(controls.button.activeSelf && !controls.bonuses.activeSelf);
	}

	[Fact]
	public void BonusListOpensAndToggles()
	{
		Client();
		ControlButtons controls = Controls();
		controls.bonuses.SetActive(false);
		// ShowBonuses plays the ButtonPressed trigger at once, but opens the list only after a
		// delay between 0.45 s and 0.55 s.
		controls.ShowBonuses();
		Assert.Equal(new[] { "ButtonPressed" }, controls.openBonusesAnim.triggers);
		Program.Frames(0.45f);
		Assert.False(controls.bonuses.activeSelf);
		Program.Frames(0.1f);
		Assert.True(controls.bonuses.activeSelf);

		controls.bonuses.SetActive(false);
		// OpenBonusList shows the list immediately and hides the button passed in.
		controls.OpenBonusList(controls.button);
		Assert.True(controls.bonuses.activeSelf && !controls.button.activeSelf);
	}

	[Fact]
	public void ButtonLayoutIsDraggedInSettingsModeSavedLoadedAndReset()
	{
		Client();
		ControlButtons controls = Controls();
		PointerEventData drag = new PointerEventData { delta = new Vector2(5f, 5f) };
		// Outside settings mode a drag leaves the button at (0, 10); inside settings mode the (5,
		// 5) delta moves it to (5, 15).
		controls.controlButtons[0].GetComponent<ControlSettings>().OnDrag(drag);
		Assert.Equal(new Vector2(0f, 10f), Position(controls, 0));
		controls.ButtonSettings();
		Assert.True(controls.acceptButton.activeSelf);
		controls.controlButtons[0].GetComponent<ControlSettings>().OnDrag(drag);
		Assert.Equal(new Vector2(5f, 15f), Position(controls, 0));
		// Saving and then leaving settings mode clears the static flag and hides the accept
		// button.
		controls.SaveButtonsPosition();
		controls.ButtonSettings();
		Assert.False(ControlButtons.buttonSettings || controls.acceptButton.activeSelf);

		// A second set of controls starts at the built positions; after one frame it has loaded
		// the saved ones, (5, 15) and (1, 10), and ResetPositions puts the first button back at
		// (0, 10).
		ControlButtons later = Controls();
		Host.Frame(0.02f);
		Assert.Equal(new[] { new Vector2(5f, 15f), new Vector2(1f, 10f) }, new[] { Position(later, 0), Position(later, 1) });
		later.ResetPositions();
		Assert.Equal(new Vector2(0f, 10f), Position(later, 0));
	}

	[Fact]
	public void ButtonClickPlaysTheClickSound()
	{
		Client();
		// The test builds a sound tree: a SoundManager object with a child that holds a
		// SoundController whose only clip is named click; invoking the button's onClick must play
		// that clip.
		GameObject sounds = new GameObject("Sounds");
		sounds.AddComponent<SoundManager>();
		GameObject wheel = new GameObject("fortune_wheel");
		wheel.transform.parent = sounds.transform;
		SoundController controller = wheel.AddComponent<SoundController>();
		controller.source = wheel.AddComponent<AudioSource>();
		controller.clips.Add(new AudioClip { name = "click" });
		GameObject button = new GameObject("Button");
		button.AddComponent<Button>();
		button.AddComponent<ButtonClicker>();
		button.GetComponent<Button>().onClick.Invoke();

		Assert.True(controller.source.isPlaying);
		Assert.Equal("click", controller.source.clip.name);
	}

	[Fact]
	public void ShadowGoesToAButtonAndBack()
	{
		Client();
		ButtonShadow shadow = new GameObject("Shadows").AddComponent<ButtonShadow>();
		shadow.shadow = new GameObject("Shadow");
		shadow.startObj = new GameObject("Start");
		shadow.startObj.transform.position = new Vector3(1f, 2f);
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(3f, 4f);
		// ButtonShadow.instance is expected to be the component just added; SetShadow moves the
		// shadow to the target (x 3), and ResetShadow moves it back to the start object (x 1).
		ButtonShadow.instance.SetShadow(target);
		Assert.Equal(3f, shadow.shadow.transform.position.x);
		ButtonShadow.instance.ResetShadow();
		Assert.Equal(1f, shadow.shadow.transform.position.x);
	}

	[Fact]
	public void BonusSlotShowsAndHidesItsLock()
	{
		// No Client() call is made because the slot needs no networking; SetLockState turns the
		// lock image's enabled flag off and then on.
		BonusSlot slot = new GameObject("Slot").AddComponent<BonusSlot>();
		slot.slotLock = slot.gameObject.AddComponent<Image>();
		slot.SetLockState(false);
		Assert.False(slot.slotLock.enabled);
		slot.SetLockState(true);
		Assert.True(slot.slotLock.enabled);
	}

	[Fact]
	public void ChatMessageTogglesItsInfoAndAllAreClosed()
	{
		UIController ui = new GameObject("UI").AddComponent<UIController>();
		ChatMessage[] messages = new ChatMessage[2];
		for (int i = 0; i < 2; i++)
		{
			messages[i] = new GameObject("Message").AddComponent<ChatMessage>();
			messages[i].info = new GameObject("Info");
			messages[i].UIC = ui;
			ui.chatHistory.Add(messages[i].gameObject);
		}
		// Opening 0, then opening and closing 1, leaves only 0 open; CloseAllInfo, called from
		// either message, closes every message in the controller's chat history.
		messages[0].OpenAndCloseInfo();
		messages[1].OpenAndCloseInfo();
		messages[1].OpenAndCloseInfo();
		Assert.True(messages[0].info.activeSelf && !messages[1].info.activeSelf);
		messages[1].OpenAndCloseInfo();
		messages[1].CloseAllInfo();
		Assert.False(messages[0].info.activeSelf || messages[1].info.activeSelf);
	}

	[Fact]
	public void ClickListenerClicksItsButtonOnUIControllersClick()
	{
		Client();
		UIController ui = new GameObject("UI").AddComponent<UIController>();
		GameObject button = new GameObject("Button");
		int clicks = 0;
		button.AddComponent<Button>().onClick.AddListener(() => clicks++);
		button.AddComponent<ClickListener>();
		// One frame lets the listener set itself up before the controller's Click, which must
		// click the button exactly once.
		Host.Frame(0.02f);
		ui.Click();
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void CoinTakenByTheMenuPlayerAddsMoney()
	{
		Client();
		GameObject parent = new GameObject("Coins");
		Coin coin = new GameObject("Coin").AddComponent<Coin>();
		coin.transform.parent = parent.transform;
		// The parent sits at the origin, so the coin's world position equals its local one, (2,
		// 3).
		coin.transform.position = new Vector3(2f, 3f);
		coin.Parent = parent;
		coin.PickFX = new GameObject("PickFX");
		GameObject player = new GameObject("Player") { tag = "playerMenu" };
		GameController money = player.AddComponent<GameController>();
		// A collider without the playerMenu tag is ignored, so the coin stays and money stays 0;
		// the tagged player's collider adds one coin, spawns a PickFX clone at the coin's height
		// 3, and destroys both the coin and its parent.
		coin.gameObject.SendMessage("OnTriggerEnter2D", new GameObject("Wall").AddComponent<Collider2D>());
		Assert.True(coin != null && money.money == 0);

		coin.gameObject.SendMessage("OnTriggerEnter2D", player.AddComponent<Collider2D>());
		Assert.Equal(1, money.money);
		Assert.Equal(3f, GameObject.Find("PickFX(Clone)").transform.position.y);
		Assert.True(coin == null && parent == null);
	}

	[Fact]
	public void EffectIsDestroyedAfterItsLifetime()
	{
		Game.Reset();
		BoltLauncher.StartServer();
		DestroyFX networked = new GameObject("NetworkedFX").AddComponent<DestroyFX>();
		networked.gameObject.AddComponent<BoltEntity>();
		DestroyFX single = new GameObject("FX").AddComponent<DestroyFX>();
		single.Single = true;
		networked.LifeTime = single.LifeTime = 1f;
		// On a server, with a 1 s lifetime, both the networked effect and the single effect
		// survive 0.95 s and are gone by 1.05 s.
		Program.Frames(0.95f);
		Assert.True(networked != null && single != null);
		Program.Frames(0.1f);
		Assert.True(networked == null && single == null);

		BoltLauncher.Shutdown();
		// On a client, an effect with a BoltEntity is still alive after 0.1 s.
		BoltLauncher.StartClient();
		DestroyFX remote = new GameObject("RemoteFX").AddComponent<DestroyFX>();
		remote.gameObject.AddComponent<BoltEntity>();
		Program.Frames(0.1f);
		Assert.True(remote != null);
	}

	[Fact]
	public void CollectingShowRebindsItsAnimator()
	{
		Animator animator = new GameObject("Collecting").AddComponent<Animator>();
		animator.gameObject.AddComponent<Collecting>();
		// A trigger set before Show is expected to be cleared by it.
		animator.SetTrigger("Collect");
		animator.gameObject.SendMessage("Show");
		Assert.Empty(animator.triggers);
	}

	[Fact]
	public void CryptographyDecryptsWhatItEncrypted()
	{
		Cryptography.GenerateKey();
		// Text must round-trip in both modes; a 256-byte buffer that TryEncrypt never produced
		// must decrypt to null instead of throwing.
		Assert.Equal("Goal!", Cryptography.TryDecrypt(Cryptography.TryEncrypt("Goal!", false), false));
		Assert.Equal("Goal!", Cryptography.TryDecrypt(Cryptography.TryEncrypt("Goal!", true), true));
		Assert.Null(Cryptography.TryDecrypt(new byte[256], false));
	}

	[Fact]
	public void SessionTokenTravelsThroughAPacket()
	{
		UdpPacket packet = new UdpPacket();
		new SessionToken(42).Write(packet);
		// Rewinding to 0 lets the read start where the write began, so 42 comes back.
		packet.Position = 0;
		SessionToken read = new SessionToken();
		read.Read(packet);
		Assert.Equal(42, read.sessionID);
	}
}
