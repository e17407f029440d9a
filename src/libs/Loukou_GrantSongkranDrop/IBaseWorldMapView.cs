namespace Alsanor.Hex4
{
	// What a level node asks of the world map it is on (the main map or an event map): the cached
	// star animation that flies onto a node, and where to put it back.
	public interface IBaseWorldMapView : IWireableView
	{
		GAF.Core.GAFMovieClip GetFlyStarByID(int starNum);
		void ResumeFlyStar(GAF.Core.GAFMovieClip cache);
	}
}
