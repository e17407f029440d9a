namespace Alsanor.Hex4
{
    public class InitItemOptionsVO
    {
        public InitItemOptionsVO()
        {
            hitpoints = 1;
        }

        public bool initFromLevelData { get; set; }
        // The item's hitpoints when not taken from the level (the factory's default is 1).
        public int hitpoints { get; set; }
    }
}
