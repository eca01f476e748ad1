using System.Collections.Generic;

/// <summary>
/// The server's players and rooms.
/// </summary>
public static class PlayersRegistry
{
	public static List<PlayerObject> players = new List<PlayerObject>();
	public static List<GameRoom> rooms = new List<GameRoom>();
	static int lastRoomId;

	public static PlayerObject AddClientPlayer(BoltConnection connection)
	{
		PlayerObject player = new PlayerObject { connection = connection };
		players.Add(player);
		return player;
	}

	/// <summary>
	/// Puts the player into the room of the game token that waits for a second player, else opens a new room.
	/// </summary>
	public static void SearchRoom(BoltConnection connection, string gameToken)
	{
		PlayerObject player = FindPlayer(connection);
		GameRoom room = rooms.Find(o => o.gameToken == gameToken && o.players.Count == 1);
		player.isLeft = room == null;
		if (room == null)
		{
			room = new GameRoom { roomId = ++lastRoomId, gameToken = gameToken };
			rooms.Add(room);
		}
		room.players.Add(player);
	}

	public static PlayerObject FindPlayer(BoltConnection connection)
	{
		return players.Find(o => o.connection == connection);
	}

	public static PlayerObject GetClientPlayer(BoltConnection connection)
	{
		return FindPlayer(connection);
	}

	public static GameRoom FindRoomByPlayer(PlayerObject player)
	{
		return rooms.Find(o => o.players.Contains(player));
	}

	public static void DeleteClientPlayer(BoltConnection connection)
	{
		PlayerObject player = FindPlayer(connection);
		FindRoomByPlayer(player).players.Remove(player);
		players.Remove(player);
	}

	public static void DeleteRoom(int roomId)
	{
		rooms.RemoveAll(o => o.roomId == roomId);
	}
}
