/*
 * Turns per-field scores into score events. Each board field with a positive score gets a Score
 * event, or a buffed variant, queued on its ItemEvents component, and its color is recorded in a
 * ScoreColor component. score.Reset is called once, after every field has been read.
 */
using Alsanor.Hex4;
using strange.extensions.signal.impl;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class AddScoreTextsSignal : Signal
    {
    }

    public class AddScoreTexts : Command
    {
        [Inject] public IColors colors { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public IBoard board { get; set; }

        public override void Execute()
        {
            // Field indices run from 0 to board.count - 1. Fields whose score is zero or negative
            // get no event.
            for (int i = 0; i < board.count; ++i) {
                int itemScore = score.GetFieldScore(i);
                if (itemScore > 0) {
                    Entitas.Entity fieldEntity = board.GetItemAt(LayerId.Fields, i);
                    AddScoreItemEvent(fieldEntity, itemScore);
                }
            }
            score.Reset();
        }

        private void AddScoreItemEvent(Entitas.Entity item, int score)
        {
            ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event eventData = new ItemEvents.Event();

            eventData.id = ItemEventId.Score;

			// The buff value picks the event id: 11–39 gives Score_More_1, 40–59 gives
			// Score_More_2, 60 and above gives Score_More_3, and 10 or less keeps Score. For
			// example, a buff of 50 yields Score_More_2. The buff component is removed once it has
			// been read.
			BuffArg buff = item.GetComponent<BuffArg>(CId.Score_More);
            if (buff != null) {
                if (buff.buff >= 40 && buff.buff < 60) {
					eventData = new ItemEvents.Event();
                    eventData.id = ItemEventId.Score_More_2;
                }
                else if (buff.buff >= 60) {
					eventData = new ItemEvents.Event();
                    eventData.id = ItemEventId.Score_More_3;
                }
                else if (buff.buff > 10) {
					eventData = new ItemEvents.Event();
                    eventData.id = ItemEventId.Score_More_1;
                }
				item.RemoveComponent(CId.Score_More);
			}
            eventData.options["score"] = score;
			// The field's color is copied into ScoreColor. When a ScoreColor exists, the event's
			// color option is set to white.
			if (item.HasComponent (CId.ItemColor)) {
                ColorId colorId = item.GetComponent<ItemColor>(CId.ItemColor).id;
				UnityEngine.Color colorData = colors.GetColor (colorId);
				ScoreColor scoreColor = item.EnsureComponent<ScoreColor>(CId.ScoreColor);
				scoreColor.color = colorData;
			}
			if (item.HasComponent (CId.ScoreColor)) {
				eventData.options["color"] = UnityEngine.Color.white;
			}
			
            eventData.AddBaseDelay(item);
            events.events.Add(eventData);
        }
    }
}
