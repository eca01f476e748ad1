using System;
using System.Linq;
using Backend;
using Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: starts the web server's stand-in, loads the "Server" scene with its Bolt server, and plays two clients.
/// </summary>
public static class Program
{
	public static void Main()
	{
		WebServer web = new WebServer();
		SingInManager.url = web.url;
		ServerScene.Register();
		SceneManager.LoadSceneAsync("Server");
		Host.Frame(0.02f);
		Console.WriteLine("> rewards: win " + ServerCallbacks.win_exp + " exp, " + ServerCallbacks.win_gold + " gold; lose " + ServerCallbacks.lose_exp + " exp, " + ServerCallbacks.lose_gold + " gold");

		BoltConnection alice = Connect("Alice");
		BoltConnection bob = Connect("Bob");
		GameRoom room = PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(alice));
		Console.WriteLine("> room " + room.roomId + " (" + room.gameToken + "): " + string.Join(", ", room.players.Select(o => o.nick + (o.isLeft ? " left" : " right"))));

		Ready(alice, "token-alice");
		Ready(bob, "token-bob");
		Frames(0.5f);
		Console.WriteLine("> ball " + room.ball.GetState<IBallState>().Scale + ", gates at " + room.leftGate.transform.position + " and " + room.rightGate.transform.position);
		foreach (PlayerObject player in room.players)
		{
			IPlayersState state = player.player.GetState<IPlayersState>();
			Console.WriteLine("> " + state.nick + " at " + player.player.transform.position + ": wears " + state.wearedItems + ", bonuses " + state.wearedBonuses + ", speed " + state.speed + ", kick " + state.kickForce + ", jump " + state.jumpSpeed);
		}

		BonusTapEvent tap = BonusTapEvent.Create(GlobalTargets.OnlyServer);
		tap.BonusId = 4;
		tap.BonusType = (int)Bonus.BonusType.LargeBall;
		tap.RaisedBy = alice;
		tap.Send();
		Console.WriteLine("> Alice tapped bonus 4 (LargeBall): a bonus entity with id " + room.notUsedBonus.state.id + " is in the field");
		room.notUsedBonus.gameObject.SendMessage("OnTriggerEnter2D", room.players[0].player.GetComponent<Collider2D>());
		Console.WriteLine("> Alice took it: ball " + room.ball.GetState<IBallState>().Scale);
		Frames(11f);
		Console.WriteLine("> 11 s later: ball " + room.ball.GetState<IBallState>().Scale);

		bob.Disconnect();
		Frames(0.5f);
		Console.WriteLine("> Bob left: Alice received " + string.Join(", ", alice.received.Select(o => o.GetType().Name)) + "; the web server saw " + string.Join(", ", web.leftPlayers) + " leave; room " + room.roomId + " has " + room.players.Count + " player, ball destroyed: " + (room.ball == null));
	}

	static BoltConnection Connect(string name)
	{
		return BoltNetwork.Connect(new PlayerProtocolToken { version = UIController.version, gameToken = "match-1", playerName = name, wears = "", bonuses = "", lang = "en" });
	}

	public static void Ready(BoltConnection connection, string token)
	{
		PlayerReadyEvent ready = PlayerReadyEvent.Create(GlobalTargets.Server);
		ready.token = token;
		ready.RaisedBy = connection;
		ready.Send();
	}

	public static void Frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / 0.05f); i++)
			Host.Frame(0.05f);
	}
}
