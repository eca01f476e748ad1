/*
 * Counts LifeTime down each frame and removes the object once it drops below zero.
 */
using UnityEngine;

public class DestroyFX : Bolt.EntityBehaviour<IBallState> {

    public float LifeTime;
    public bool Single = false;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        LifeTime -= Time.deltaTime;
        if (LifeTime < 0)
        {
            // Networked objects are destroyed through BoltNetwork, and only by their owner; Single
            // objects are removed with a local Destroy.
            if (!Single)
            { 
            if(entity.isOwner)
                BoltNetwork.Destroy(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
	}
}
