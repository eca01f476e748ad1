using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player's entity. Its speeds and kick force are those of its state.
/// </summary>
public class scr_playerController : Bolt.EntityBehaviour<IPlayersState>
{
	public bool PlayerOne;
	public List<GameObject> objWithColliders = new List<GameObject>();
	public BoltEntity syncer;

	public float kickForce
	{
		get { return state.kickForce; }
		set { state.kickForce = value; }
	}

	public float moveSpeed
	{
		get { return state.speed; }
		set { state.speed = value; }
	}

	public float jumpSpeed
	{
		get { return state.jumpSpeed; }
		set { state.jumpSpeed = value; }
	}

	/// <summary>
	/// Stops the player for the time.
	/// </summary>
	public void SetNoMove(float time)
	{
		StartCoroutine(NoMove(time));
	}

	IEnumerator NoMove(float time)
	{
		float speed = moveSpeed;
		moveSpeed = 0f;
		yield return new WaitForSeconds(time);
		moveSpeed = speed;
	}

	public void OnCreateSyncer(CreateSyncerEvent evnt)
	{
		syncer = evnt.Syncer;
	}
}
