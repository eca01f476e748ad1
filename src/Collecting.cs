/*
 * Show rebinds the Animator, resetting it to its starting state.
 */
using UnityEngine;

public class Collecting : MonoBehaviour {

	void Awake () {
	}

	void Show () {
		GetComponent<Animator>().Rebind();
	}
}
