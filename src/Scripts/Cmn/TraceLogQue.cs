/// <summary>
/// 処理の経過をログに送る.
/// </summary>
public class TraceLogQue : Singleton<TraceLogQue>
{
	/// <summary>
	/// new hides Component.SendMessage; this version only passes the text to TraceLogUtility.Log.
	/// </summary>
	public new void SendMessage(string _message)
	{
		TraceLogUtility.Log(_message);
	}
}
