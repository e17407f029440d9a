/*
 * Holds the fields of one mail entry. MailItem.Init reads type to pick the visible buttons, reward
 * to choose between a reward icon and the sender's picture, and time as Unix seconds.
 */
namespace Alsanor.Hex4
{

    public class MailData
    {
        public string mid { set; get; }
        public bool opened { set; get; }
        public int time { set; get; }
        public string type { set; get; }
        public int num { set; get; }
        public string sender { set; get; }
        public string name { set; get; }
        public string showName { set; get; }
        public string desc { set; get; }
        public string avatar { set; get; }
        public bool local { set; get; }
        public IReward reward { set; get; }
        public string giftJson { set; get; }
    }
}
