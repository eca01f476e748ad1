using UnityEngine;

public class OnlineGameController : MonoBehaviour
{
	public BoltEntity ball;
}
