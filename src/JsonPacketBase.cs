/// <summary>
/// Base of the packets sent as JSON: LitJson's JsonMapper writes each public field under its own
/// name.
/// </summary>
public class JsonPacketBase
{
}
