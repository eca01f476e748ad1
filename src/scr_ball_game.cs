using UnityEngine;

public class scr_ball_game : MonoBehaviour
{
	public GameRoom room;
}
