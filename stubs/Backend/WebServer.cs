// Stand-in for the game's web server: answers /getRewards, /startgame and /gameEnd on a free port of 127.0.0.1,
// from the players and rewards of Backend/backend.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Backend
{
	public class WebServer
	{
		public string url;
		public List<string> leftPlayers = new List<string>();
		HttpListener listener = new HttpListener();
		JsonElement rewards;
		JsonElement players;

		public WebServer()
		{
			JsonElement data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Backend", "backend.json"))).RootElement;
			rewards = data.GetProperty("rewards");
			players = data.GetProperty("players");
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { response = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString) }));
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(body);
				context.Response.Close();
			}
		}

		object Answer(string path, System.Collections.Specialized.NameValueCollection query)
		{
			JsonElement player1, player2;
			if (path == "/getRewards")
				return Success(new { rewards });
			if (path == "/startgame" && players.TryGetProperty(query["player1token"] ?? "", out player1) && players.TryGetProperty(query["player2token"] ?? "", out player2))
				return Success(new { player1, player2 });
			if (path == "/gameEnd" && players.TryGetProperty(query["leftplayertoken"] ?? "", out player1))
			{
				lock (leftPlayers)
					leftPlayers.Add(query["leftplayertoken"]);
				return Success(new { });
			}
			return new { success = "false", errorcode = "3", errortext = "Unknown player token" };
		}

		static object Success(object data)
		{
			return new { success = "true", errorcode = "0", errortext = "", data };
		}
	}
}
