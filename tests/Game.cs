/*
 * Every test starts from Reset or StartServer, because the state of the engine, Bolt, the
 * registries and the prefs is static and shared; test parallelism is disabled for the same reason.
 * Connect and Match play clients against the Server scene, and State reads a player entity's
 * networked state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: a clean engine, the "Server" scene, and clients played through Bolt.
/// </summary>
public static class Game
{
	public static WebServer web = new WebServer();
	public static List<string> exceptions = new List<string>();

	/// <summary>
	/// Reset returns all shared static state to a known start; the order matters at the end,
	/// because nulling Application's delegate fields drops earlier log handlers, so the exception
	/// hook has to be added after that.
	/// </summary>
	public static void Reset()
	{
		SceneManager.scenes["Empty"] = () => { };
		SceneManager.LoadSceneAsync("Empty");
		BoltLauncher.Shutdown();
		PlayersRegistry.players.Clear();
		PlayersRegistry.rooms.Clear();
		PlayerPrefs.DeleteAll();
		ControlButtons.buttonSettings = false;
		// Setting these non-public static delegate fields to null stops handlers added by earlier
		// tests from firing again.
		foreach (Type type in new[] { typeof(Bonus1), typeof(UIController), typeof(Application) })
			Array.ForEach(type.GetFields(BindingFlags.Static | BindingFlags.NonPublic), field => { if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null); });
		exceptions.Clear();
		Application.logMessageReceived += (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(condition); };
		// Sign-in requests go to the shared test web server, whose records the tests read.
		SingInManager.url = web.url;
	}

	public static void StartServer()
	{
		Reset();
		ServerScene.Register();
		SceneManager.LoadSceneAsync("Server");
		Host.Frame(0.02f);
	}

	public static BoltConnection Connect(string name, string gameToken = "match-1", string version = null)
	{
		// The profile fields are derived from the name, so Alice sends Alice-wears and
		// Alice-bonuses; the version defaults to the client's own.
		return BoltNetwork.Connect(new PlayerProtocolToken { version = version ?? UIController.version, gameToken = gameToken, playerName = name, wears = name + "-wears", bonuses = name + "-bonuses", lang = "en" });
	}

	public static void Send(Bolt.Event evnt, BoltConnection from)
	{
		// RaisedBy makes the receiver see the event as coming from that connection.
		evnt.RaisedBy = from;
		evnt.Send();
	}

	/// <summary>
	/// Two clients of one game token, both ready: the built room.
	/// </summary>
	public static GameRoom Match(string gameToken = "match-1", string token2 = "token-bob")
	{
		BoltConnection alice = Connect("Alice", gameToken);
		BoltConnection bob = Connect("Bob", gameToken);
		Program.Ready(alice, "token-alice");
		Program.Ready(bob, token2);
		// 0.2 s of frames lets the server process both ready events and build the room.
		Program.Frames(0.2f);
		return PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(alice));
	}

	public static IPlayersState State(this PlayerObject player)
	{
		return player.player.GetState<IPlayersState>();
	}
}
