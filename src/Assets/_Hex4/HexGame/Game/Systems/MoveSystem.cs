/*
 * Animates items along their MovePath. Each frame the path clock advances, every step whose end
 * time plus the path delay has passed is consumed, and the item is tweened between the previous
 * and current step. A reached step at the converter's change position converts the item, and wait
 * steps get their end time pulled toward the present. When the path runs out, the item snaps to
 * the last position, bounces and loses MovePath.
 */
using System;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MoveSystem : Hex4System
    {
        [Inject]
        public ITimeTicker      timeTicker { get; set; }

        [Inject]
        public IColors  colors { get; set; }
        
        [Inject]
        public IItemFactory     itemFactory { get; set; }

        protected override int[] GetTypeIds()
        {
            return new int[] {CId.MovePath, CId.ScreenPosition};
        }

        protected override void Process(Entity item)
        {
            MovePath    movePath = item.GetComponent<MovePath>(CId.MovePath);
            movePath.currentTime += timeTicker.delta;
            MoveStep    step = movePath.currentStep;
            while (step != null)
            {
                // The current step is still in progress, so the item is interpolated from the
                // previous step's target and no more steps are consumed this frame.
                if (movePath.currentTime < step.targetTime + movePath.delay)
                {
                    MoveStep    prevStep = movePath.previousStep;
                    // With no previous step there is no start point, so the item stays where it is
                    // until the first step is reached.
                    if (prevStep != null)
                    {
                        // Times are local to the segment. For example, a previous target of 0.2, a
                        // step target of 0.5, a delay of 0.1 and a clock of 0.4 give a duration of
                        // 0.3 and a local time of 0.1, a third of the way along.
                        float   duration = step.targetTime - prevStep.targetTime,
                                currentTime = movePath.currentTime - (prevStep.targetTime + movePath.delay);
                        Vector2 prevPos = prevStep.targetPosition,
                                nextPos = step.targetPosition;
                        MoveStep    next = movePath.nextStep;
                        // The last segment, or one followed by a wait step, uses the quadratic
                        // curve instead of a straight lerp.
                        bool    isEasingOut = next == null || next.isWaitStep;
                        float   posX = TweenPosition(currentTime, duration, nextPos.x, prevPos.x, isEasingOut),
                                posY = TweenPosition(currentTime, duration, nextPos.y, prevPos.y, isEasingOut);
                        UpdatePosition(item, posX, posY);
                    }
                    break;
                }

                // Conversion happens only when a reached step's position matches changeScreenPos
                // exactly on both axes.
                if (item.HasComponent(CId.Converted))
                {                    
                    ConverterType ct = item.GetComponent<ConverterType>(CId.ConverterType);
                    Vector2 targetPos = ct.changeScreenPos;
                    if (targetPos.x == step.targetPosition.x &&
                        targetPos.y == step.targetPosition.y)
                    {
                        ProcessConverter(item);
                    }
                }

                step = movePath.AdvanceToNextStep();
                // Moves a wait step's end time 20% of the way toward the current clock. For
                // example, a clock of 1.0 and a target of 2.0 give 0.2*1.0 + 0.8*2.0 = 1.8.
                float delay_modifier = 0.8f;
                if (step != null && step.isWaitStep)
                {
                    step.targetTime = (1.0f - delay_modifier) * movePath.currentTime +  delay_modifier * step.targetTime;
                }
            }
            if (step == null)
            {
                Vector2 pos = movePath.previousStep.targetPosition;
                UpdatePosition(item, pos.x, pos.y);

                Bounce(item);
                item.RemoveComponent(CId.MovePath);
            }
        }

        /// <summary>
        /// Re-initialises the item as the converter's type at its board index. MovePath and
        /// ScreenPosition are captured first and put back afterwards so the move continues.
        /// Converted is removed so the conversion runs once; an unknown type re-initialises nothing
        /// but still clears it.
        /// </summary>
        protected void ProcessConverter(Entity item)
        {
            ConverterType   converter = item.GetComponent<ConverterType>(CId.ConverterType);
            String  type = converter.id;
            int     hitpoints = converter.hitpoints;

            MovePath    mp = item.GetComponent<MovePath>(CId.MovePath);
            ScreenPosition  sp = item.GetComponent<ScreenPosition>(CId.ScreenPosition);
            BoardPosition   boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
            int     index = boardPosition.index;

            if (ConverterTypeId.Gem == type)
            {
                itemFactory.InitNormalGem(item, index, colors.GetRandomColor());
            }
            else if (ConverterTypeId.Bullet == type)
            {
                itemFactory.InitBullet(item, index);
            }
            else if (ConverterTypeId.Bomb == type)
            {
                itemFactory.InitBomb(item, index);
            }
            else if (ConverterTypeId.Cannon == type)
            {
                itemFactory.InitCannonGem(item, index, colors.GetRandomColor(), 7);
            }
            else if (ConverterTypeId.Ice == type)
            {
                itemFactory.InitDirtGem(item, index, false, hitpoints);
            }
            else if (ConverterTypeId.Question == type)
            {
                itemFactory.InitQuestionGem(item, index, colors.GetRandomColor());
            }
            else if (ConverterTypeId.Rainbow == type)
            {
                itemFactory.InitRainbow(item, index);
            }
            else if (ConverterTypeId.Ranbomb == type)
            {
                // Unity's integer Range excludes the upper bound, so this draws 1, 2 or 3 with
                // equal odds, giving a bullet, bomb or rainbow.
                int    ranbombType = UnityEngine.Random.Range(1, 4);
                if(ranbombType == 1)
                {
                    itemFactory.InitBullet(item, index);
                }
                else if(ranbombType == 2)
                {
                    itemFactory.InitBomb(item, index);
                }
                else
                {
                    itemFactory.InitRainbow(item, index);
                }
            }
            else if (ConverterTypeId.RandomIce == type)
            {
                // Draws 1 to 5 hitpoints; 6 is excluded.
                int    randomIceHitpoints = UnityEngine.Random.Range(1, 6);
                itemFactory.InitDirtGem(item, index, false, randomIceHitpoints);
            }

            item.ReplaceComponent(CId.MovePath, mp);
            item.ReplaceComponent(CId.ScreenPosition, sp);
            item.RemoveComponent(CId.Converted);
        }

        /// <summary>
        /// Without easing, Mathf.Lerp clamps the fraction to 0..1; for example, a start of 0, a
        /// target of 10 and a time of 0.15 out of 0.3 give 5. With easing, the QuadEaseIn delta
        /// over the full change is added to startPos.
        /// </summary>
        private float TweenPosition(float currentTime, float duration, float targetPos, float startPos, bool easeOut)
        {
            if (easeOut)
            {
                float   delta = Alsanor.Utils.Equations.QuadEaseIn(currentTime, duration, 0, targetPos - startPos);
                return startPos + delta;
            }
            return Mathf.Lerp(startPos, targetPos, currentTime / duration);
        }
        
        private void UpdatePosition(Entity item, float x, float y)
        {
            ScreenPosition  sp = item.GetComponent<ScreenPosition>(CId.ScreenPosition);
            sp.x = x;
            sp.y = y;

            item.EnsureComponent(CId.UpdateScreenPosition);
        }

        /// <summary>
        /// Items marked PreventItemEvents land silently; all others get a Bounce event and a
        /// Trickling PlaySound component.
        /// </summary>
        private void Bounce(Entity item)
        {
            if(item.HasComponent(CId.PreventItemEvents))
            {
                return;
            }

            ItemEvents  itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event    bounceEvent = new ItemEvents.Event{id=ItemEventId.Bounce};
            itemEvents.events.Add(bounceEvent);
            
            PlaySound   psound = item.AddComponent<PlaySound>(CId.PlaySound);
            psound.audioId = AudioId.Trickling;
        }
    }
}
