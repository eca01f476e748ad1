using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The "Server" scene as the editor lays it out: its objects, their components and inspector values; as the scene does, it starts the Bolt server.
/// </summary>
public static class ServerScene
{
	public static void Register()
	{
		SceneManager.scenes["Server"] = Lay;
	}

	static void Lay()
	{
		GameObject gameplay = new GameObject("Gameplay");
		ServerCallbacks callbacks = new GameObject("ServerCallbacks").AddComponent<ServerCallbacks>();
		callbacks.OnlineGC = new GameObject("OnlineGameController").AddComponent<OnlineGameController>();
		callbacks.playerList = new GameObject("PlayerList").AddComponent<Text>();
		callbacks.gameplay = gameplay;
		callbacks.spawnPlaces = new[] { Place("LeftSpawn", null, -6f), Place("RightSpawn", null, 6f) };
		callbacks.gameGatesPlaces = new[] { Place("LeftGatePlace", gameplay, -9f), Place("RightGatePlace", gameplay, 9f) };
		BonusController bonuses = new GameObject("BonusController").AddComponent<BonusController>();
		bonuses.ballMaterials = new[] { new PhysicsMaterial2D { name = "Bouncy" }, new PhysicsMaterial2D { name = "Ball" }, new PhysicsMaterial2D { name = "Heavy" } };
		BoltLauncher.StartServer();
	}

	static Transform Place(string name, GameObject parent, float x)
	{
		Transform place = new GameObject(name).transform;
		place.parent = parent ? parent.transform : null;
		place.localPosition = new Vector3(x, -2f);
		return place;
	}
}
