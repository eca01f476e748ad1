using System.Linq;
using UnityEngine;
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
		Assert.Equal(new[] { "Alice", "match-1", "Alice-wears", "Alice-bonuses", "en" }, new[] { player.nick, player.gameToken, player.wearedWears, player.wearedBonuses, player.lang });
		GameRoom room = PlayersRegistry.FindRoomByPlayer(player);
		Assert.Equal(new[] { alice, bob }, room.players.Select(o => o.connection));
		Assert.Equal(new[] { true, false }, room.players.Select(o => o.isLeft));
		GameRoom other = PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(carol));
		Assert.NotSame(room, other);
		Assert.True(PlayersRegistry.FindPlayer(carol).isLeft);
	}
}
