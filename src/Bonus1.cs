using System;
using UnityEngine;

/// <summary>
/// A bonus in the field, taken by the player who touches it.
/// </summary>
public class Bonus1 : Bolt.EntityBehaviour<IBonusState>
{
	public static event Action<BoltConnection> bonusUsed;

	void OnTriggerEnter2D(Collider2D col)
	{
		PlayerObject player = PlayersRegistry.players.Find(o => o.player && o.player.gameObject == col.gameObject);
		if (BoltNetwork.isServer && player != null)
		{
			bonusUsed(player.connection);
			BoltNetwork.Destroy(gameObject);
		}
	}
}
