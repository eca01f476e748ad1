/*
 * Applies timed gameplay effects when players use bonuses. Start maps each bonus type to a
 * coroutine that takes the using player, and on the server it also listens for Bonus1.bonusUsed. A
 * BonusTapEvent either runs its effect at once when legendary, or spawns a networked bonus pickup
 * scoped to the room's players and records its type on the room; StartAction reads that type
 * later, when bonusUsed fires for a connection. Most effects change a networked state or
 * controller value, wait a fixed time, then undo the change. They rely on PlayersRegistry to
 * resolve rooms, balls, gates and opponents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller. Uses bonuses with chosen effects.
/// </summary>
public class BonusController : Bolt.GlobalEventListener 
{
	/// <summary>
	/// The bonuses list.
	/// </summary>
	public List<Bonus> allBonuses;
	/// <summary>
	/// The ball materials.
	/// </summary>
	public PhysicsMaterial2D[] ballMaterials;

	/// <summary>
	/// The actions.
	/// </summary>
	private Dictionary<Bonus.BonusType, Func<PlayerObject, IEnumerator>> actions = new Dictionary<Bonus.BonusType, Func<PlayerObject, IEnumerator>>();

	/// <summary>
	/// The bombs spawn places.
	/// </summary>
	public Transform[] bombsSpawnPlaces;

	/// <summary>
	/// Start this instance.
	/// Ads actions to dictionary.
	/// Subscribe to Bonus bonusUsed event.
	/// </summary>
	private void Start()
	{
		// Each bonus type gets one coroutine factory; Dictionary.Add throws on a repeated key, so
		// each type can be registered only once.
		actions.Add(Bonus.BonusType.LargeBall, LargeBall);
		actions.Add(Bonus.BonusType.SmallBall, SmallBall);

		actions.Add(Bonus.BonusType.LargePlayer, LargePlayer);
		actions.Add(Bonus.BonusType.SmallPlayer, SmallPlayer);

		// The gate effects differ in target: LargeGates enlarges the opponent's gate and
		// SmallGates shrinks the user's own.
		actions.Add(Bonus.BonusType.LargeGates, LargeGates);
		actions.Add(Bonus.BonusType.SmallGates, SmallGates);

		actions.Add(Bonus.BonusType.Injured, Injured);

		// HeavyBall and Bounce swap the ball's physics material and both restore ballMaterials[1],
		// so that array needs at least three entries, with index 1 as the normal material.
		actions.Add(Bonus.BonusType.HeavyBall, HeavyBall);
		actions.Add(Bonus.BonusType.Bounce, BounceBall);

		actions.Add(Bonus.BonusType.AddTime, AddTime);

		actions.Add(Bonus.BonusType.Freezed, Freeze);

		actions.Add(Bonus.BonusType.MoveReverse, ReverseMove);

		// Clone is registered as a key with no coroutine attached to it.
		actions.Add(Bonus.BonusType.Clone, null);

		actions.Add(Bonus.BonusType.Mixed, Mixed);

		actions.Add(Bonus.BonusType.PowerKick, PowerKick);

		actions.Add(Bonus.BonusType.SpeedIncrease, SpeedIncrease);
		actions.Add(Bonus.BonusType.SpeedDecrease, SpeedDecrease);

		actions.Add(Bonus.BonusType.JumpIncrease, JumpIncrease);
		actions.Add(Bonus.BonusType.JumpDecrease, JumpDecrease);
		
		// Only the server subscribes, so bonus effects triggered through bonusUsed run only there.
		if(BoltNetwork.isServer)
			Bonus1.bonusUsed += StartAction;
	}

	/// <summary>
	/// Unsubscribe from Bonus bonusUsed event.
	/// </summary>
	private void OnDestroy()
	{
		// Removing a handler that was never added does nothing for a C# event, so clients can
		// unsubscribe unconditionally.
		Bonus1.bonusUsed -= StartAction;
	}

	/// <summary>
	/// Called by Bonus.
	/// Start a coroutine, containing an action, wich bonus has effect.
	/// </summary>
	/// <param name="connection">Connection.</param>
	private void StartAction(BoltConnection connection)
	{
		// Resolves the player from the connection, then its room, reads the lastBonusType that
		// OnEvent stored, and starts that type's coroutine for the player with this connection.
		// For example, if OnEvent stored SpeedIncrease, this runs SpeedIncrease for that player.
		StartCoroutine(actions[PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(connection)).lastBonusType].Invoke(PlayersRegistry.players.Find(plr => plr.connection == connection)));
	}

	/// <summary>
	/// Raises the legendary bonus event.
	/// </summary>
	public override void OnEvent(BonusTapEvent evnt)
	{
		// Appends the bonus id and a comma to the raising player's usingBonuses string, so ids 3
		// and then 7 give a string ending in "3,7,".
		PlayersRegistry.players.Find(plr => plr.connection == evnt.RaisedBy).usingBonuses = PlayersRegistry.players.Find(plr => plr.connection == evnt.RaisedBy).usingBonuses + evnt.BonusId + ",";

		// Legendary bonuses apply to the raiser at once and spawn no pickup.
		if(evnt.isLegendary)
		{
			StartCoroutine(actions[(Bonus.BonusType)evnt.BonusType].Invoke(PlayersRegistry.players.Find(plr => plr.connection == evnt.RaisedBy)));
		}
		else
		{
			// A room keeps at most one unused pickup: an earlier one is destroyed over the network
			// before the new one is spawned.
			if(PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(evnt.RaisedBy)).notUsedBonus != null)
			{
				BoltNetwork.Destroy(PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(evnt.RaisedBy)).notUsedBonus.gameObject);
			}

			// Stored on the room so StartAction knows which effect to run when bonusUsed fires for
			// this room's player.
			PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(evnt.RaisedBy)).lastBonusType = (Bonus.BonusType)evnt.BonusType;
			// Spawns at a random point with x in [-5, 5] and y in [-3, 0].
			BoltEntity bonus = BoltNetwork.Instantiate(BoltPrefabs.Bonus, new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-3f, 0f)), Quaternion.identity);
			bonus.GetState<IBonusState>().id = evnt.BonusId;
			bonus.GetState<IBonusState>().backgroundType = 0;
			// Remembered so the next non-legendary tap in this room can destroy it.
			PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(evnt.RaisedBy)).notUsedBonus = bonus.GetComponent<Bonus1>();
			// Brings the pickup into scope for every player of the raiser's room.
			foreach(PlayerObject player in PlayersRegistry.FindRoomByPlayer(PlayersRegistry.FindPlayer(evnt.RaisedBy)).players)
			{
				bonus.SetScope(player.connection, true);
			}
		}
	}

	/// <summary>
	/// The large ball bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator LargeBall(PlayerObject player)
	{
		// Sets absolute scales (1 now, 0.6 after 10 s), so overlapping ball-size effects do not
		// stack: whichever ends first returns the ball to 0.6.
		PlayersRegistry.FindRoomByPlayer(player).ball.GetState<IBallState>().Scale = Vector3.one;
		yield return new WaitForSeconds(10f);
		PlayersRegistry.FindRoomByPlayer(player).ball.GetState<IBallState>().Scale = Vector3.one*0.6f;
		yield return null;
	}

	/// <summary>
	/// The small ball bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator SmallBall(PlayerObject player)
	{
		// Shrinks the ball to 0.4 for 10 s and then restores the same absolute 0.6.
		PlayersRegistry.FindRoomByPlayer(player).ball.GetState<IBallState>().Scale = Vector3.one*0.4f;
		yield return new WaitForSeconds(10f);
		PlayersRegistry.FindRoomByPlayer(player).ball.GetState<IBallState>().Scale = Vector3.one*0.6f;
		yield return null;
	}

	/// <summary>
	/// The large player bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator LargePlayer(PlayerObject player)
	{
		// Multiplies rather than assigns, so overlapping uses undo cleanly: scale 1 becomes 2,
		// then 4, then goes back to 2 and 1 as each use ends.
		player.player.GetState<IPlayersState>().scale *= 2;
		yield return new WaitForSeconds(10f);
		player.player.GetState<IPlayersState>().scale /= 2;
		yield return null;
	}

	/// <summary>
	/// The small player bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator SmallPlayer(PlayerObject player)
	{
		// Targets the first room player whose connection differs from the user's, which is the
		// opponent in a two-player room; the lookup is repeated after the wait.
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().scale /= 2;
		yield return new WaitForSeconds(10f);
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().scale *= 2;
		yield return null;
	}

	/// <summary>
	/// The large gates bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator LargeGates(PlayerObject player)
	{
		// Picks the gate opposite the user's side, so a left player enlarges the right gate for 5
		// s; the gate is captured once, so the same gate is restored.
		var gate = player.isLeft ? PlayersRegistry.FindRoomByPlayer(player).rightGate : PlayersRegistry.FindRoomByPlayer(player).leftGate;
		gate.GetState<IFootballGateState>().Scale *= 2;
		yield return new WaitForSeconds(5f);
		gate.GetState<IFootballGateState>().Scale /= 2;
		yield return null;
	}

	/// <summary>
	/// The small gates bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator SmallGates(PlayerObject player)
	{
		// Picks the user's own side, so a left player shrinks the left gate for 5 s.
		var gate = player.isLeft ? PlayersRegistry.FindRoomByPlayer(player).leftGate : PlayersRegistry.FindRoomByPlayer(player).rightGate;
		gate.GetState<IFootballGateState>().Scale /= 2;
		yield return new WaitForSeconds(5f);
		gate.GetState<IFootballGateState>().Scale *= 2;
		yield return null;
	}

	/// <summary>
	/// The player injured bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator Injured(PlayerObject player)
	{
		// Marks the opponent injured and tints it grey for 5 s, then clears the flag and sets its
		// colour to plain white.
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().injured = true;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().color = new Color(0.7f, 0.7f, 0.7f, 1f);
		yield return new WaitForSeconds(5f);
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().injured = false;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().color = Color.white;
		yield return null;
	}

	/// <summary>
	/// The heavy ball bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator HeavyBall(PlayerObject player)
	{
		// Applies material index 2 for 5 s, then index 1, whatever other material effect may be
		// running.
		PlayersRegistry.FindRoomByPlayer(player).ball.GetComponent<CircleCollider2D>().sharedMaterial = ballMaterials[2];
		yield return new WaitForSeconds(5f);
		PlayersRegistry.FindRoomByPlayer(player).ball.GetComponent<CircleCollider2D>().sharedMaterial = ballMaterials[1];
		yield return null;
	}

	/// <summary>
	/// The bounce ball bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator BounceBall(PlayerObject player)
	{
		// Applies material index 0 for 5 s, then index 1.
		PlayersRegistry.FindRoomByPlayer(player).ball.GetComponent<CircleCollider2D>().sharedMaterial = ballMaterials[0];
		yield return new WaitForSeconds(5f);
		PlayersRegistry.FindRoomByPlayer(player).ball.GetComponent<CircleCollider2D>().sharedMaterial = ballMaterials[1];
		yield return null;
	}

	/// <summary>
	/// The add time bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator AddTime(PlayerObject player)
	{
		// Adds 30 to the ball state's Timer at once; there is nothing to undo.
		PlayersRegistry.FindRoomByPlayer(player).ball.GetState<IBallState>().Timer += 30;
		yield return null;
	}

	/// <summary>
	/// The power kick bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator PowerKick(PlayerObject player)
	{
		// Boosts the user's kickForce by half for 5 s (10 becomes 15, then 10 again) while tinting
		// the opponent, whose colour is then reset to white.
		player.player.GetComponent<scr_playerController>().kickForce *= 1.5f;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().color = new Color(1f, 0.7f, 0.7f, 1f);
		yield return new WaitForSeconds(5f);
		player.player.GetComponent<scr_playerController>().kickForce /= 1.5f;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().color = Color.white;
		yield return null;
	}

	/// <summary>
	/// The increased speed bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator SpeedIncrease(PlayerObject player)
	{
		// moveSpeed 4 becomes 6 for 5 s and then 4 again; multiplying keeps overlapping uses
		// consistent.
		player.player.GetComponent<scr_playerController>().moveSpeed *= 1.5f;
		yield return new WaitForSeconds(5f);
		player.player.GetComponent<scr_playerController>().moveSpeed /= 1.5f;
		yield return null;
	}

	/// <summary>
	/// The decreased speed bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator SpeedDecrease(PlayerObject player)
	{
		// Slows the opponent: a moveSpeed of 6 becomes 4 for 5 s, then 6 again.
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetComponent<scr_playerController>().moveSpeed /= 1.5f;
		yield return new WaitForSeconds(5f);
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetComponent<scr_playerController>().moveSpeed *= 1.5f;
		yield return null;
	}

	/// <summary>
	/// The increased jump bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator JumpIncrease(PlayerObject player)
	{
		// Reaches the user's controller through the transform held in the networked player state
		// and raises jumpSpeed by half for 5 s.
		player.player.GetState<IPlayersState>().transform.Transform.GetComponent<scr_playerController>().jumpSpeed *= 1.5f;
		yield return new WaitForSeconds(5f);
		player.player.GetState<IPlayersState>().transform.Transform.GetComponent<scr_playerController>().jumpSpeed /= 1.5f;
		yield return null;
	}

	/// <summary>
	/// The decreased jump bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator JumpDecrease(PlayerObject player)
	{
		// Divides the opponent controller's jumpSpeed by 1.5 for 5 s.
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetComponent<scr_playerController>().jumpSpeed /= 1.5f;
		yield return new WaitForSeconds(5f);
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetComponent<scr_playerController>().jumpSpeed *= 1.5f;
		yield return null;
	}

	/// <summary>
	/// The freeze player action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator Freeze(PlayerObject player)
	{
		// Freezes the opponent for 5 s with speed 0, a cyan tint and the freeze flag; afterwards
		// speed is set to a fixed 4, not to its earlier value.
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().speed = 0f;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().color = Color.cyan;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().freeze = true;
		yield return new WaitForSeconds(5f);
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().speed = 4f;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().color = Color.white;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().freeze = false;
		yield return null;
	}

	/// <summary>
	/// The mixed bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator Mixed(PlayerObject player)
	{
		// Raises the opponent's state jumpSpeed by 1.5 times, doubles its scale and grows the ball
		// by 1.5 times for 5 s, then applies the inverse of each; for example, a ball of 0.6
		// becomes 0.9 and then 0.6.
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().jumpSpeed *= 1.5f;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().scale *= 2;
		PlayersRegistry.FindRoomByPlayer(player).ball.GetState<IBallState>().Scale *= 1.5f;
		yield return new WaitForSeconds(5f);
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().jumpSpeed /= 1.5f;
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().scale /= 2;
		PlayersRegistry.FindRoomByPlayer(player).ball.GetState<IBallState>().Scale /= 1.5f;
		yield return null;
	}

	/// <summary>
	/// The reverse move bonus action.
	/// </summary>
	/// <param name="player">Player.</param>
	private IEnumerator ReverseMove(PlayerObject player)
	{
		// Sets the opponent's moveReverse flag for 4 s.
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().moveReverse = true;
		yield return new WaitForSeconds(4f);
		PlayersRegistry.FindRoomByPlayer(player).players.Find(plr => plr.connection != player.connection).player.GetState<IPlayersState>().moveReverse = false;
		yield return null;
	}

	/// <summary>
	/// Sets the damage player.
	/// </summary>
	/// <param name="connection">Connection.</param>
	public static void SetDamagePlayer(BoltConnection connection)
	{
		// Finds the player by connection and calls SetNoMove(4f) on its controller; being static,
		// it needs no BonusController instance.
		PlayersRegistry.players.Find(o => o.connection == connection).player.GetComponent<scr_playerController>().SetNoMove(4f);
	}
}
