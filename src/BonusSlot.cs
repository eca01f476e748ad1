/*
 * Shows or hides a slot's lock image through SetLockState.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusSlot : MonoBehaviour {

	public Image slotLock;

	public void SetLockState(bool enable)
	{
		this.slotLock.enabled = enable;
	}
}
