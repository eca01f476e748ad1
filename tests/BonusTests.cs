/*
 * Tests bonuses on the server. Tap sends a BonusTapEvent as if a player's client raised it. A
 * non-legendary tap spawns a pickup in that player's room, and a legendary tap acts at once. The
 * first test follows one room's pickup through spawn, replacement by a newer tap and pickup by the
 * other player. The second runs every bonus type in turn on one room and checks its effect and its
 * revert after the duration. The third checks that damage stops a player for four seconds.
 */
using System;
using Bolt;
using UnityEngine;
using Xunit;
using Type = Bonus.BonusType;

public class BonusTests
{
	/// <summary>
	/// Game.Send sets RaisedBy to the player's connection, so the server treats the tap as coming
	/// from that player; id defaults to 1 when a test does not care which id it gets.
	/// </summary>
	static void Tap(PlayerObject player, Type type, bool legendary, int id = 1)
	{
		BonusTapEvent tap = BonusTapEvent.Create(GlobalTargets.OnlyServer);
		tap.BonusId = id;
		tap.BonusType = (int)type;
		tap.isLegendary = legendary;
		Game.Send(tap, player.connection);
	}

	[Fact]
	public void TappedBonusSpawnsForTheRoomAndActsOnItsPicker()
	{
		Game.StartServer();
		GameRoom room = Game.Match();
		PlayerObject alice = room.players[0], bob = room.players[1];
		Tap(alice, Type.LargePlayer, false, 4);
		Bonus1 first = room.notUsedBonus;
		// A non-legendary tap is expected to spawn a pickup that carries the tapped id 4 and
		// background type 0, with its entity in scope for two connections, as many as the room has
		// players.
		Assert.Equal(new[] { 4, 0, 2 }, new[] { first.state.id, first.state.backgroundType, first.entity.scope.Count });

		Tap(alice, Type.LargePlayer, false, 5);
		// first == null uses Unity's null check, so it holds once the earlier pickup has been
		// destroyed; the room keeps only the newest pickup, and the tapping player's used list
		// gains each id followed by a comma.
		Assert.True(first == null && room.notUsedBonus.state.id == 5);
		Assert.Equal("4,5,", alice.usingBonuses);
		// A tap from a player of another game token must leave this room's pickup alone; bob then
		// touches it, so the LargePlayer effect lands on bob (scale 2) rather than on alice, who
		// tapped it, and the pickup is gone.
		Tap(Game.Match("match-2").players[0], Type.SpeedIncrease, false, 6);
		room.notUsedBonus.gameObject.SendMessage("OnTriggerEnter2D", bob.player.GetComponent<Collider2D>());
		Assert.Equal(new[] { 1f, 2f }, new[] { alice.State().scale.y, bob.State().scale.y });
		Assert.True(room.notUsedBonus == null);

		// A legendary tap is expected to act at once, with no pickup: alice's speed goes from 6
		// straight to 9.
		Tap(alice, Type.SpeedIncrease, true);
		Assert.Equal(9f, alice.State().speed);
	}

	[Fact]
	public void EveryBonusActsOnItsTargetAndRevertsInTime()
	{
		Game.StartServer();
		GameRoom room = Game.Match();
		IPlayersState a = room.players[0].State(), b = room.players[1].State();
		IBallState ball = room.ball.GetState<IBallState>();
		IFootballGateState left = room.leftGate.GetState<IFootballGateState>(), right = room.rightGate.GetState<IFootballGateState>();
		// Both gates start at scale one, so the gate rows read 1 for the gate a bonus does not
		// touch.
		left.Scale = right.Scale = Vector3.one;
		Func<string> material = () => room.ball.GetComponent<CircleCollider2D>().sharedMaterial.name;
		// Each row holds the type, its duration in seconds, a reader that formats the watched
		// state, the text expected while it is active and the text expected after it ends; all
		// rows share one room in order, so each starts from the state the earlier rows left.
		var cases = new (Type type, float seconds, Func<string> read, string during, string after)[]
		{
			(Type.LargeBall, 10f, () => $"{ball.Scale.x:0.##}", "1", "0.6"),
			(Type.SmallBall, 10f, () => $"{ball.Scale.x:0.##}", "0.4", "0.6"),
			(Type.LargePlayer, 10f, () => $"{a.scale.y}", "2", "1"),
			(Type.SmallPlayer, 10f, () => $"{b.scale.y}", "0.5", "1"),
			(Type.LargeGates, 5f, () => $"{left.Scale.y} {right.Scale.y}", "1 2", "1 1"),
			(Type.SmallGates, 5f, () => $"{left.Scale.y} {right.Scale.y}", "0.5 1", "1 1"),
			(Type.Injured, 5f, () => $"{b.injured} {b.color.g:0.##}", "True 0.7", "False 1"),
			(Type.HeavyBall, 5f, material, "Heavy", "Ball"),
			(Type.Bounce, 5f, material, "Bouncy", "Ball"),
			(Type.AddTime, 0f, () => $"{ball.Timer}", "30", "30"),
			(Type.MoveReverse, 4f, () => $"{b.moveReverse}", "True", "False"),
			(Type.PowerKick, 5f, () => $"{a.kickForce} {b.color.g:0.##}", "30 0.7", "20 1"),
			(Type.SpeedIncrease, 5f, () => $"{a.speed}", "9", "6"),
			(Type.SpeedDecrease, 5f, () => $"{b.speed}", "4", "6"),
			(Type.JumpIncrease, 5f, () => $"{a.jumpSpeed:0.##}", "1.35", "0.9"),
			(Type.JumpDecrease, 5f, () => $"{b.jumpSpeed:0.##}", "0.6", "0.9"),
			(Type.Mixed, 5f, () => $"{b.jumpSpeed:0.##} {b.speed} {b.scale.y} {ball.Scale.x:0.##}", "1.35 6 2 0.9", "0.9 6 1 0.6"),
			(Type.Freezed, 5f, () => $"{b.speed} {b.freeze} {b.color.r}", "0 True 0", "4 False 1"),
		};
		foreach (var bonus in cases)
		{
			Tap(room.players[0], bonus.type, true);
			// Prefixing the type makes a failing row name itself in the assertion message.
			Assert.Equal(bonus.type + " " + bonus.during, bonus.type + " " + bonus.read());
			// Waiting 0.2 s past the duration puts the second check after the revert; AddTime has
			// no duration and reads 30 both times.
			Program.Frames(bonus.seconds + 0.2f);
			Assert.Equal(bonus.type + " " + bonus.after, bonus.type + " " + bonus.read());
		}
		// Game.Reset hooked exception logging, so this fails if any effect or revert threw inside
		// the engine.
		Assert.Empty(Game.exceptions);
	}

	[Fact]
	public void DamageStopsThePlayerForFourSeconds()
	{
		Game.StartServer();
		GameRoom room = Game.Match();
		// Speed must be 0 at once, still 0 at 3.9 s, and back to 6 by 4.1 s.
		BonusController.SetDamagePlayer(room.players[1].connection);
		Assert.Equal(0f, room.players[1].State().speed);
		Program.Frames(3.9f);
		Assert.Equal(0f, room.players[1].State().speed);
		Program.Frames(0.2f);
		Assert.Equal(6f, room.players[1].State().speed);
	}
}
