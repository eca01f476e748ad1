using UnityEngine;

public class GameController : MonoBehaviour
{
	public int money;

	public void AddMoney(int count)
	{
		money += count;
	}
}
