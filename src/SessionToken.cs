/*
 * Bolt protocol token carrying one int session ID, written and read as a single int; the
 * parameterless constructor sets it to 0.
 */
using Bolt;
using UdpKit;

public class SessionToken : IProtocolToken
{
    public int sessionID;

    public SessionToken(int sessionID)
    {
        this.sessionID = sessionID;
    }

    public SessionToken()
    {
        this.sessionID = 0;
    }

    public void Write(UdpPacket packet)
    {
        packet.WriteInt(sessionID);
    }

    public void Read(UdpPacket packet)
    {
        sessionID = packet.ReadInt();
    }
}
