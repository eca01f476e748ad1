using UnityEngine;

public class Coin : MonoBehaviour {
    public GameObject PickFX;
    public GameObject Parent;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "playerMenu")
        {
            col.gameObject.GetComponent<GameController>().AddMoney(1);

            Instantiate(PickFX, transform.position, transform.rotation);
            Destroy(Parent);
        }
    }
}
