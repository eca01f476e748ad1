/*
 * Moves a shadow object onto a chosen object or back to its start object; the first instance to
 * wake becomes the static instance.
 */
using UnityEngine;

public class ButtonShadow : MonoBehaviour {

	public GameObject shadow;

	public GameObject startObj;

	public static ButtonShadow instance;

	void Awake () {
		if (instance == null)
			instance = this;
	}

	public void SetShadow(GameObject obj)
	{
		shadow.transform.position = obj.transform.position;
	}

	public void ResetShadow()
	{
		shadow.transform.position = startObj.transform.position;
	}


}
