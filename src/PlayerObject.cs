using UnityEngine;

/// <summary>
/// A connected player of the server.
/// </summary>
public class PlayerObject
{
	public BoltConnection connection;
	public BoltEntity player;
	public bool isLeft;
	public string nick;
	public string token;
	public string gameToken;
	public string wearedWears;
	public string wearedBonuses;
	public string lang;
	public string usingBonuses = "";
	public bool settedItems;

	/// <summary>
	/// Spawns the player's entity at the position, controlled by its connection.
	/// </summary>
	public void SpawnPlayer(Vector3 position)
	{
		player = BoltNetwork.Instantiate(BoltPrefabs.obj_player_game, position, Quaternion.identity);
		player.AssignControl(connection);
	}
}
