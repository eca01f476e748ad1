using UnityEngine;

namespace Bolt
{
	/// <summary>
	/// Listener of the project's events.
	/// </summary>
	public class GlobalEventListener : GlobalEventListenerBase
	{
		public virtual void OnEvent(BonusTapEvent evnt)
		{
		}

		public virtual void OnEvent(PlayerReadyEvent evnt)
		{
		}

		public virtual void OnEvent(RemoveRoomEvent evnt)
		{
		}

		public virtual void OnEvent(CreateSyncerEvent evnt)
		{
		}
	}
}

public class BonusTapEvent : Bolt.Event
{
	public int BonusId;
	public int BonusType;
	public bool isLegendary;

	public static BonusTapEvent Create(Bolt.GlobalTargets targets)
	{
		return new BonusTapEvent { targets = targets };
	}
}

public class PlayerReadyEvent : Bolt.Event
{
	public string token;

	public static PlayerReadyEvent Create(Bolt.GlobalTargets targets)
	{
		return new PlayerReadyEvent { targets = targets };
	}
}

public class RemoveRoomEvent : Bolt.Event
{
	public static RemoveRoomEvent Create(BoltConnection connection)
	{
		return new RemoveRoomEvent { connection = connection };
	}
}

public class CreateSyncerEvent : Bolt.Event
{
	public BoltEntity Syncer;
}

public interface IBallState
{
	Vector3 Scale { get; set; }
	float Timer { get; set; }
}

public interface IPlayersState
{
	bool isLeft { get; set; }
	string nick { get; set; }
	string wearedItems { get; set; }
	string wearedBonuses { get; set; }
	Vector3 scale { get; set; }
	bool injured { get; set; }
	float speed { get; set; }
	float kickForce { get; set; }
	float jumpSpeed { get; set; }
	Color color { get; set; }
	bool freeze { get; set; }
	bool moveReverse { get; set; }
	Bolt.NetworkTransform transform { get; }
}

public interface IBonusState
{
	int id { get; set; }
	int backgroundType { get; set; }
}

public interface IFootballGateState
{
	Vector3 Scale { get; set; }
}

public static class BoltPrefabs
{
	public static readonly Bolt.PrefabId Bonus = new Bolt.PrefabId("Bonus", typeof(Bonus1), typeof(Collider2D));
	public static readonly Bolt.PrefabId obj_ball_game = new Bolt.PrefabId("obj_ball_game", typeof(scr_ball_game), typeof(CircleCollider2D));
	public static readonly Bolt.PrefabId obj_gate_left = new Bolt.PrefabId("obj_gate_left", typeof(Collider2D));
	public static readonly Bolt.PrefabId obj_gate_right = new Bolt.PrefabId("obj_gate_right", typeof(Collider2D));
	public static readonly Bolt.PrefabId obj_player_game = new Bolt.PrefabId("obj_player_game", typeof(scr_playerController), typeof(Collider2D));
}
