/*
 * Ticker fed by Update with frame time, exposing a delta and a settable start time.
 */
namespace Alsanor.Hex4
{
	public interface ITimeTicker
	{
		float delta { get; }
		int startTime { get; set; }
		void Update(float deltaTime);
	}
}
