namespace Pitaya.Utils
{
	/// <summary>Hands a request's answer: the server's JSON text ({"status": ..., "content": ...}).</summary>
	public delegate void RestfulCallback(string json);
}
