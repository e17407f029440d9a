/*
 * One static generator is shared by all callers, so draws from any code advance the same sequence.
 */
using System;

namespace Alsanor.Utils
{	
	/// <summary>
	/// generates deterministic pseudo-random numbers based on a seed
	/// </summary>
	public class SeededRandom
	{
	    private static Random _random = new Random();
        public static int count { get; private set; }
		
		/// <summary>
		/// Resets count together with the seed, so count then tells how many draws were made since
		/// seeding. SeedWithTimer leaves count unchanged.
		/// </summary>
		public static void SetSeed( int seed )
		{
		    count = 0;
			_random = new Random( seed );	
		}
		
		public static void SeedWithTimer()
		{
			_random = new Random();
		}


	    /// <summary>
	    /// Returns 0 to max-1, because System.Random.Next excludes the upper bound.
	    /// </summary>
	    public static int NextInt(int max)
	    {
	        return NextInt(0,max);
	    }

        public static int NextInt(int min, int max)
        {
            count++;
            return _random.Next(min,max);
        }

        public static float NextFloat()
        {
            count++;
            return (float) _random.NextDouble();
        }
	}
}
