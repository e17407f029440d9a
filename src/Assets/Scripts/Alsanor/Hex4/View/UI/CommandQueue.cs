/*
 * Holds two independent first-in-first-out queues of callbacks, a main queue and a turn-end queue.
 * The caller runs them one command at a time through ExecuteNext or ExecuteNextTE, and calling
 * either on an empty queue does nothing.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class CommandQueue:ICommandQueue
    {
        private Queue<Action> _queue=new Queue<Action>();
        private Queue<Action> _queueTurnEnd=new Queue<Action>();

        public CommandQueue()
        {
        }
        #region ICommandQueue interface impl
        public void Add(Action commandCall)
        {
            _queue.Enqueue (commandCall);
        }

        public bool HasNext()
        {
            return !(_queue.Count == 0);
        }

        public void ExecuteNext()
        {
            if(HasNext())
            {
                // The command is dequeued before it runs, so one that throws is not retried, and
                // commands it enqueues run after those already waiting.
                Action command=_queue.Dequeue();
                command.Invoke();

            }
        }

        public void AddTE(Action commandCall)
        {
            _queueTurnEnd.Enqueue (commandCall);
        }

        public bool HasNextTE()
        {
            return !(_queueTurnEnd.Count == 0);
        }

        public void ExecuteNextTE()
        {
            if(HasNextTE())
            {
                Action command=_queueTurnEnd.Dequeue();
                command.Invoke();

            }
        }
        #endregion
    }
}
