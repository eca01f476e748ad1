using UnityEngine;

public class ErrorTest : MonoBehaviour {
    public GameObject Test;
    public int[] ErArray = new int[3];
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void NullRef()
    {
        Instantiate(Test);
    }

    public void OOR()
    {
        ErArray[4] = 5;
    }
}
