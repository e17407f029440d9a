/*
 * Component holding a sound's audio id and a playback delay.
 */
namespace Alsanor.Hex4
{
	public class PlaySound : Hex4Component
	{
		public AudioId audioId { get; set; }
		public float delay { get; set;}
	}
}
