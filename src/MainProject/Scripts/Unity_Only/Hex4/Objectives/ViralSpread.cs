/*
 * Holds two spread flags and a count of moves without spread. Reset zeroes all three after
 * injection.
 */
namespace Alsanor.Hex4
{
	public class ViralSpread : IViralSpread
	{
		public ViralSpread ()
		{}

		[PostConstruct]
		public void Reset()
		{
			isSpreading = false;
			movesWithoutSpread = 0;
			isSpiderSpreading = false;
		}

		public bool isSpreading { get; set; }

		public int movesWithoutSpread { get; set; }

		public bool isSpiderSpreading { get; set;}
	}
}
