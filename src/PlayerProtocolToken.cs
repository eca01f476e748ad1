using Bolt;
using UdpKit;

/// <summary>
/// The token a client connects with.
/// </summary>
public class PlayerProtocolToken : IProtocolToken
{
	public string version;
	public string gameToken;
	public string playerName;
	public string wears;
	public string bonuses;
	public string lang;

	public void Write(UdpPacket packet)
	{
		packet.WriteString(version);
		packet.WriteString(gameToken);
		packet.WriteString(playerName);
		packet.WriteString(wears);
		packet.WriteString(bonuses);
		packet.WriteString(lang);
	}

	public void Read(UdpPacket packet)
	{
		version = packet.ReadString();
		gameToken = packet.ReadString();
		playerName = packet.ReadString();
		wears = packet.ReadString();
		bonuses = packet.ReadString();
		lang = packet.ReadString();
	}
}
