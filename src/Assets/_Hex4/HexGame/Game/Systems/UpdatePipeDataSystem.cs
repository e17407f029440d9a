/*
 * Fills in the from-direction of pipe fields and queues an Update event with both directions for
 * each pipe it settles. A pipeType 1 entity walks the chain along each pipe's toDirection,
 * pointing each next pipe back at the one before. PipeType 3 and 2 entities find their feeding
 * neighbour with GetPrePipeIndex, and pipeType 2 also links the pipe after it. AddInitViewEvent
 * removes UpdatePipe, so each marked pipe gets its event once.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class UpdatePipeDataSystem : Hex4System
    {
        [Inject]
        public IItemFactory     itemFactory { get; set; }

        [Inject]
        public IColors          colors      { get; set; }

        [Inject]
        public IBoard     board { get; set; }

        protected override int[] GetTypeIds()
        {
            return new int[] {CId.UpdatePipe};
        }

        /// <summary>
        /// Returns the first neighbour whose pipe's toDirection points at index, or -1 when none
        /// does. The Fields layer is read as holding an entity at every neighbour index.
        /// </summary>
        private int GetPrePipeIndex(int index)
        {
            Entity preFieldItem = null;
            System.Collections.Generic.IList<int> neighbors = board.GetNeighborIndices(index);
            for (int i = 0; i < neighbors.Count; i++)
            {
                preFieldItem = board.GetItemAt(LayerId.Fields, neighbors[i]);
                if (preFieldItem.HasComponent(CId.Pipe))
                {
                    PipeType    type2 = preFieldItem.GetComponent<PipeType>(CId.Pipe);
                    int index2 = board.GetNeighborIndex(type2.index, type2.toDirection);
                    if (index2 == index)
                    {
                        return neighbors[i];
                    }
                }
            }
            return -1;
        }

        protected override void Process(Entity item)
        {
            PipeType    type = item.GetComponent<PipeType>(CId.Pipe);
            int         index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            if (type.pipeType == 1)
            {
                System.Collections.Generic.List<int>    allIndexs = new System.Collections.Generic.List<int>();
                allIndexs.Add(index);
                // The walk starts at the cell this pipe points into. allIndexs keeps the visited
                // cells so each pipe's fromDirection can point at the one before it.
                int index2 = board.GetNeighborIndex(index, type.toDirection);
                AddInitViewEvent(item);
                Entity    fieldItemLast = null;
                PipeType    typeLast = null;
                int moveIndex = index2;

                // Caps the walk at 1000 steps and logs the cell, so pipes that lead back into each
                // other cannot loop forever.
                int maxDebugCount = 1000;
                int curDebugCount = 0;
                // The walk also ends at a negative index, at a field without a pipe, or after a
                // pipeType 3 pipe has been handled.
                while(moveIndex >= 0)
                {
                    curDebugCount++;
                    if(curDebugCount >= maxDebugCount)
                    {
                        Debug.Log("Pipe Error index = " + moveIndex);
                        break;
                    }

                    fieldItemLast = board.GetItemAt(LayerId.Fields, moveIndex);
                    typeLast = fieldItemLast.GetComponent<PipeType>(CId.Pipe);
                    if (typeLast == null)
                    {
                        break;
                    }
                    int lastIndex = allIndexs[allIndexs.Count - 1];
                    index2 = board.GetNeighborIndex(moveIndex, typeLast.toDirection);
                    // Sets the direction from this pipe back to the previous cell in the walk.
                    typeLast.fromDirection = board.GetDirection(typeLast.index, lastIndex);
                    allIndexs.Add(moveIndex);
                    AddInitViewEvent(fieldItemLast);
                    if (typeLast.pipeType == 3)
                    {
                        moveIndex = -1;
                    }
                    else
                    {
                        moveIndex = index2;
                    }
                }
            }
            else if (type.pipeType == 3)
            {
                if (type.fromDirection >= 0 && type.toDirection >= 0)
                {
                    return;
                }
                System.Collections.Generic.List<int>    allIndexs = new System.Collections.Generic.List<int>();
                allIndexs.Add(index);
                // Sets fromDirection toward the neighbour that feeds this cell.
                int index22 = GetPrePipeIndex(index);
                int dir = board.GetDirection(index, index22);
                type.fromDirection = dir;
                AddInitViewEvent(item);
            }
            else if (type.pipeType == 2)
            {
                if (type.fromDirection >= 0 && type.toDirection >= 0)
                {
                    return;
                }
                int index2 = board.GetNeighborIndex(index, type.toDirection);
                int index22 = GetPrePipeIndex(index);
                // Without a feeding neighbour, fromDirection stays unset, and the pipe keeps
                // UpdatePipe and gets no event.
                if(index22 >= 0)
                {
                    type.fromDirection = board.GetDirection(index, index22); 

                }
                if (type.fromDirection >= 0 && type.toDirection >= 0)
                {
                    if (item.HasComponent(CId.UpdatePipe))
                    {
                        AddInitViewEvent(item);
                    }
                }
                // The next pipe along toDirection is pointed back at this cell. It gets its event
                // only when both its directions are now set and it still holds UpdatePipe.
                Entity    fieldItemLast = board.GetItemAt(LayerId.Fields, index2);
                PipeType    typeLast = fieldItemLast.GetComponent<PipeType>(CId.Pipe);
                if (typeLast == null)
                {
                    return;
                }
                typeLast.fromDirection = board.GetDirection(index2, index); 
                if (typeLast.fromDirection >= 0 && typeLast.toDirection >= 0)
                {
                    if (fieldItemLast.HasComponent(CId.UpdatePipe))
                    {
                        AddInitViewEvent(fieldItemLast);
                    }
                }
            }
        }

        /// <summary>
        /// Removing UpdatePipe first marks the pipe as settled before the event with its current
        /// directions is queued.
        /// </summary>
        private void AddInitViewEvent(Entity fieldItem)
        {
            fieldItem.RemoveComponent(CId.UpdatePipe);
            PipeType type = fieldItem.GetComponent<PipeType>(CId.Pipe);
            ItemEvents  events = fieldItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event    updateViewEvent = new ItemEvents.Event{id=ItemEventId.Update};
            updateViewEvent.options["fromeDir"] = type.fromDirection;
            updateViewEvent.options["toDir"] = type.toDirection;
            events.events.Add(updateViewEvent);
        }
    }
}
