using System;
using UnityEngine;

public class SingInManager : MonoBehaviour
{
	/// <summary>
	/// The web server's address.
	/// </summary>
	public static string url = "http://127.0.0.1:8080";

	[Serializable]
	public class ServerAnswer
	{
		public Response response;
	}

	[Serializable]
	public class Response
	{
		public string success;
		public string errorcode;
		public string errortext;
		public Data data;
	}

	[Serializable]
	public class Data
	{
		public PlayerItems player1;
		public PlayerItems player2;
		public Rewards rewards;
	}

	[Serializable]
	public class PlayerItems
	{
		public string weared_wears;
		public string weared_bonuses;
	}

	[Serializable]
	public class Rewards
	{
		public string exp_for_win;
		public string exp_for_lose;
		public string gold_for_win;
		public string gold_for_lose;
	}
}
