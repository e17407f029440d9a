/*
 * Plays back a timed list of merge steps on an item. Each frame it adds the tick delta to the
 * DelayedMerging clock and applies every step whose time has passed, which can be several in one
 * frame. Each step re-initialises the item as the step's type and queues an Appear event. The
 * component is removed once no step is left.
 */
using Entitas;

namespace Alsanor.Hex4
{
    class DelayedMergingSystem : Hex4System
    {
        [Inject]
        public ITimeTicker      timeTicker { get; set; }

        [Inject]
        public InitItemSignal   initItem { get; set; }

        [Inject]
        public IAudioService    audioService { get; set; }

        protected override int[] GetTypeIds()
        {
            return new int[] { CId.DelayedMerging};
        }

        protected override void Process(Entity item)
        {
            DelayedMerging  mergeComponent = item.GetComponent<DelayedMerging>(CId.DelayedMerging);
            MergeStep       step = mergeComponent.currentStep;
            mergeComponent.currentTime += timeTicker.delta;

            // For example, with steps at 0.2 and 0.3 and the clock moving from 0.1 to 0.35, both
            // steps apply in this frame; a step at 0.5 waits for a later frame.
            while (step != null)
            {
                if(mergeComponent.currentTime >= step.time)
                {
                    // MovePath, DelayedMerging and the Companion_Skill_Add marker are captured
                    // before the init and added back after it, so the item keeps moving, keeps
                    // merging and stays a companion add.
                    BoardPosition   boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
                    MovePath        mp = item.GetComponent<MovePath>(CId.MovePath);

                    bool isCompanionSkillAdd = false;
                    if(item.HasComponent(CId.Companion_Skill_Add))
                    {
                        isCompanionSkillAdd = true;
                    }

                    initItem.Dispatch(item, step.typeId, boardPosition.index, new InitItemOptionsVO{ initFromLevelData = false });
                    item.AddComponent(CId.MovePath, mp);
                    item.AddComponent(CId.DelayedMerging, mergeComponent);

                    if(isCompanionSkillAdd)
                    {
                        isCompanionSkillAdd = false;

                        item.AddComponent(CId.Companion_Skill_Add);
                    }

                    ItemEvents  itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    ItemEvents.Event    appearEvent = new ItemEvents.Event{id=ItemEventId.Appear};
                    itemEvents.events.Add(appearEvent);

                    // A step with type id "o" ends with the item being recycled; any other type
                    // plays the merge sound.
                    if(step.typeId == "o")
                    {
                        item.AddComponent(CId.Recycle);
                    }
                    else
                    {
                        audioService.Play(AudioId.MergeSupergems, true);
                    }

                    step = mergeComponent.AdvanceToNextStep();
                }
                else
                {
                    break;
                }
            }
            
            // Only an exhausted step list removes the component; otherwise it stays for the next
            // frame.
            if(step == null)
            {
                item.RemoveComponent(CId.DelayedMerging);
            }
        }
    }
}
