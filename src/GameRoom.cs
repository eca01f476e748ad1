using System.Collections.Generic;

/// <summary>
/// A match of two players.
/// </summary>
public class GameRoom
{
	public int roomId;
	public string gameToken;
	public List<PlayerObject> players = new List<PlayerObject>();
	public BoltEntity ball;
	public BoltEntity leftGate;
	public BoltEntity rightGate;
	public Bonus1 notUsedBonus;
	public Bonus.BonusType lastBonusType;
	public bool ready;
	public bool closed;
	public bool ended;
}
