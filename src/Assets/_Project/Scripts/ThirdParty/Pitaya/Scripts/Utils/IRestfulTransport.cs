using System;

namespace Pitaya.Utils
{
	/// <summary>Carries requests to the game server and hands back what comes back.</summary>
	public interface IRestfulTransport
	{
		void Send(RestfulRequest request, Action<RestfulResponse> onResponse);
	}
}
