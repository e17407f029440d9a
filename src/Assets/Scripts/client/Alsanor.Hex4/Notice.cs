/*
 * Maps one notice record from a JSON node onto public properties: IDs, ordering, platform, texts,
 * picture and jump targets, display window, level range, version range and language. Update holds
 * all the logic; the rest is plain storage.
 */
using System;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
	public class Notice: IUpdateable, INotice
    {

        public Notice() {
            
        }

		public int id { get; set; }
		public int order { get; set; }
		public int platform { get; set; }
		public int lable_new { get; set; }
		public string type { get; set;}
        public DateTime date { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string content {get; set;}
        public string pic_url { get; set;}
        public string pic_name { get; set;}
        public string jump_type { get; set;}
        public string jump_url { get; set;}
        public DateTime start_time { get; set; }
        public DateTime over_time { get; set; }
        public bool pop_up { get; set; }
        public int unlock_level { get; set;}
        public int lock_level { get; set;}
        public string version_min { get; set;}
        public string version_max { get; set;}
        public string lang { get; set;}

        /// <summary>
        /// Title and subtitle fall back to an empty string; every other string takes whatever
        /// GetString returns for a missing key.
        /// </summary>
        public void Update(JSONNode data){

            this.id = data.GetInt("id");
            this.order = data.GetInt("order");
            this.platform =  data.GetInt("platform");
            this.lable_new = data.GetInt("lable_new");
            this.type = data.GetString("type");
            this.title = data.GetString("title", string.Empty);
            this.subtitle = data.GetString("subtitle", string.Empty);
            this.content = data.GetString("content");
            this.pic_url = data.GetString("pic_url");
            this.pic_name = data.GetString("pic_name");
            this.jump_type =  data.GetString("jump_type");
            this.jump_url = data.GetString("jump_url");

            // Each time field is parsed only when its string is not null, so a missing key keeps
            // the previous value, which is DateTime.MinValue on a new instance. A malformed string
            // makes DateTime.Parse throw, which stops the update partway.
            string timer_str = data.GetString("start_time");
            if(timer_str != null){
                this.start_time =  DateTime.Parse(timer_str);
            }
            timer_str = data.GetString("over_time");
            if(timer_str != null){
                this.over_time = DateTime.Parse(timer_str);
            }

            timer_str = data.GetString("date");
            if(timer_str != null){
                this.date = DateTime.Parse(timer_str);
            }

            // Only the integer 1 counts as a pop-up; 0, 2 or any other value gives false.
            this.pop_up =  data.GetInt("pop_up") == 1;

            this.unlock_level = data.GetInt("unlock_level");
            this.lock_level = data.GetInt("lock_level");
            this.version_min = data.GetString("version_min");
            this.version_max = data.GetString("version_max");
            this.lang = data.GetString("lang");
        }

    }
}
