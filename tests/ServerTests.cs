/*
 * Tests the Server scene end to end. Each test starts a fresh server, connects clients through
 * Game, and checks the results. The checks cover the registry of players and rooms, the networked
 * state of a built match, collision separation between rooms, players leaving, and the reload
 * after an exception. Clients with the same game token share a room, and the first to join is the
 * left player.
 */
using System.Linq;
using Bolt;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests
{
	[Fact]
	public void ClientOfTheVersionLandsInTheRoomOfItsGameToken()
	{
		Game.StartServer();
		BoltConnection alice = Game.Connect("Alice");
		BoltConnection bob = Game.Connect("Bob");
		BoltConnection carol = Game.Connect("Carol", "match-2");

		PlayerObject player = PlayersRegistry.FindPlayer(alice);
		// The connect token's fields land on the player record; alice and bob share match-1's room
		// in join order with alice on the left, while carol's other token gives her a room of her
		// own in which she is on the left.
		Assert.Equal(new[] { "Alice", "match-1", "Alice-wears", "Alice-bonuses", "en" }, new[] { player.nick, player.gameToken, player.wearedWears, player.wearedBonuses, player.lang });
		GameRoom room = PlayersRegistry.FindRoomByPlayer(player);
		Assert.Equal(new[] { alice, bob }, room.players.Select(o => o.connection));
		Assert.Equal(new[] { true, false }, room.players.Select(o => o.isLeft));
		Assert.NotSame(room, PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(carol)));
		Assert.True(PlayersRegistry.FindPlayer(carol).isLeft);
	}

	[Fact]
	public void ClientIsRefusedWithoutTheTokenClassOrOfAnotherVersion()
	{
		Game.StartServer();
		// A client of version 0.9 is refused; with Bolt shut down, a connection carries no token
		// at all and is refused too, leaving no players and no logged exceptions.
		BoltConnection old = Game.Connect("Old", version: "0.9");
		BoltLauncher.Shutdown();
		BoltConnection tokenless = Game.Connect("Tokenless");

		Assert.Null(tokenless.ConnectToken);
		Assert.False(old.isConnected || tokenless.isConnected);
		Assert.Empty(PlayersRegistry.players);
		Assert.Empty(Game.exceptions);
	}

	[Fact]
	public void ServerStartFetchesTheRewards()
	{
		// Zeroing the rewards first makes the check prove that starting the server fetched 30, 10,
		// 20 and 5.
		ServerCallbacks.win_exp = ServerCallbacks.lose_exp = ServerCallbacks.win_gold = ServerCallbacks.lose_gold = 0;
		Game.StartServer();

		Assert.Equal(new[] { 30, 10, 20, 5 }, new[] { ServerCallbacks.win_exp, ServerCallbacks.lose_exp, ServerCallbacks.win_gold, ServerCallbacks.lose_gold });
	}

	[Fact]
	public void BothReadyBuildTheMatchWithTheWebServersItems()
	{
		Game.StartServer();
		GameRoom room = Game.Match();

		// The expected match layout is ball scale 0.8, gates at x -9 and 9 under Gameplay, alice
		// at -6 and bob at 6 with scale.x -1; items and bonuses come from the web server for each
		// player's token.
		Assert.Equal(Vector3.one * 0.8f, room.ball.GetState<IBallState>().Scale);
		Assert.Same(room, room.ball.GetComponent<scr_ball_game>().room);
		Assert.Equal("Gameplay", room.leftGate.transform.parent.gameObject.name);
		Assert.Equal(new[] { -9f, 9f }, new[] { room.leftGate.transform.position.x, room.rightGate.transform.position.x });
		PlayerObject alice = room.players[0], bob = room.players[1];
		Assert.Equal(new[] { -6f, 6f }, new[] { alice.player.transform.position.x, bob.player.transform.position.x });
		Assert.Equal(new object[] { true, "Alice", "3,12,21", "1,4,9", 1f, 6f, 20f, 0.9f }, new object[] { alice.State().isLeft, alice.State().nick, alice.State().wearedItems, alice.State().wearedBonuses, alice.State().scale.x, alice.State().speed, alice.State().kickForce, alice.State().jumpSpeed });
		Assert.Equal(new object[] { false, "5,14", -1f }, new object[] { bob.State().isLeft, bob.State().wearedItems, bob.State().scale.x });
		Assert.True(alice.player.GetComponent<scr_playerController>().PlayerOne);
		// Each match entity is in scope for both players' connections.
		foreach (BoltEntity entity in new[] { room.ball, room.leftGate, room.rightGate, alice.player, bob.player })
			Assert.Equal(2, entity.scope.Count);

		// Dave waits alone in match-3, so match-2 builds a second room; players and balls of
		// different rooms ignore each other's colliders, while a player still collides with its
		// own room's ball.
		Game.Connect("Dave", "match-3");
		GameRoom second = Game.Match("match-2");
		Collider2D player = second.players[1].player.GetComponent<Collider2D>();
		Assert.True(Physics2D.GetIgnoreCollision(player, alice.player.GetComponent<Collider2D>()));
		Assert.True(Physics2D.GetIgnoreCollision(player, room.ball.GetComponent<Collider2D>()));
		Assert.True(Physics2D.GetIgnoreCollision(player, room.leftGate.GetComponent<Collider2D>()));
		Assert.True(Physics2D.GetIgnoreCollision(second.ball.GetComponent<Collider2D>(), room.ball.GetComponent<Collider2D>()));
		Assert.False(Physics2D.GetIgnoreCollision(player, second.ball.GetComponent<Collider2D>()));

		bob.connection.Disconnect();
		// After bob leaves, a new room's player must still ignore alice, who is still connected.
		GameRoom third = Game.Match("match-4");
		Assert.True(Physics2D.GetIgnoreCollision(third.players[1].player.GetComponent<Collider2D>(), alice.player.GetComponent<Collider2D>()));
	}

	[Fact]
	public void UnknownTokenGivesErrorItems()
	{
		Game.StartServer();
		GameRoom room = Game.Match(token2: "token-unknown");

		// An unknown second token turns the items of both players to error, not just bob's.
		Assert.All(room.players, o => Assert.Equal("error", o.State().wearedItems));
	}

	[Fact]
	public void LeavingTellsTheOtherAndTheWebServerThenEmptiesTheRoom()
	{
		Game.StartServer();
		GameRoom room = Game.Match();
		PlayerObject alice = room.players[0], bob = room.players[1];
		alice.connection.Disconnect();
		Program.Frames(0.1f);

		// Alice's leaving sends her nothing and bob one RemoveRoomEvent, reports her token to the
		// web server, and destroys her player and the ball, while the gates stay for bob.
		Assert.Empty(alice.connection.received);
		Assert.IsType<RemoveRoomEvent>(Assert.Single(bob.connection.received));
		Assert.Contains("token-alice", Game.web.leftPlayers);
		Assert.True(alice.player == null && room.ball == null && room.leftGate != null);
		Assert.Equal(new[] { bob }, room.players);

		bob.connection.Disconnect();
		// When the last player leaves, the gates are destroyed and the room is removed; a lone
		// player who never got a room leaves none behind.
		Assert.True(room.leftGate == null && room.rightGate == null);
		Assert.Empty(PlayersRegistry.rooms);

		Game.Connect("Lone").Disconnect();
		Assert.Empty(PlayersRegistry.rooms);
		Assert.Empty(Game.exceptions);
	}

	[Fact]
	public void CreateSyncerEventReachesTheSendersController()
	{
		Game.StartServer();
		GameRoom room = Game.Match();
		// A CreateSyncerEvent raised by bob sets the syncer on bob's own controller, not on
		// alice's.
		CreateSyncerEvent evnt = new CreateSyncerEvent { Syncer = room.ball };
		Game.Send(evnt, room.players[1].connection);

		Assert.Same(room.ball, room.players[1].player.GetComponent<scr_playerController>().syncer);
	}

	[Fact]
	public void ExceptionReloadsTheServer()
	{
		Game.StartServer();
		GameRoom room = Game.Match();
		GameObject errors = new GameObject("ErrorTest");
		errors.AddComponent<Button>().onClick.AddListener(errors.AddComponent<ErrorTest>().OOR);
		errors.GetComponent<Button>().onClick.Invoke();
		// The IndexOutOfRangeException thrown from the listener is logged exactly once.
		Assert.StartsWith("IndexOutOfRangeException", Assert.Single(Game.exceptions));

		// The server then waits for reload: the room is closed and ended, and new clients are
		// refused; within 0.5 s the registries are empty, the old connections are dropped, and the
		// server is up again and accepting clients.
		Assert.True(ServerCallbacks.isWaitForReload && room.closed && room.ended);
		BoltConnection late = Game.Connect("Late");
		Assert.False(late.isConnected);
		Program.Frames(0.5f);
		Assert.Empty(PlayersRegistry.players);
		Assert.Empty(PlayersRegistry.rooms);
		Assert.All(room.players, o => Assert.False(o.connection.isConnected));
		Assert.True(BoltNetwork.isServer && !ServerCallbacks.isWaitForReload);
		Assert.NotNull(PlayersRegistry.FindPlayer(Game.Connect("Again")));
	}
}
