// Stand-in for the Promises library: a promise that is settled once; callbacks run synchronously, in the order added, on settling, or at once when added after; a callback that throws does not stop the others, its exception is rethrown after them.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Promise
    {
        public enum States { Pending, Resolved, Rejected }

        readonly List<Action> done = new List<Action>();
        readonly List<Action> fail = new List<Action>();

        public States State { get; private set; }

        public Promise Done(Action callback)
        {
            Add(done, States.Resolved, callback);
            return this;
        }

        public Promise Fail(Action callback)
        {
            Add(fail, States.Rejected, callback);
            return this;
        }

        public Promise Always(Action callback)
        {
            Add(done, States.Resolved, callback);
            Add(fail, States.Rejected, callback);
            return this;
        }

        void Add(List<Action> list, States when, Action callback)
        {
            if (State == States.Pending) list.Add(callback);
            else if (State == when) callback();
        }

        protected void Settle(bool resolved)
        {
            if (State != States.Pending) return;
            State = resolved ? States.Resolved : States.Rejected;
            var run = (resolved ? done : fail).ToArray();
            done.Clear();
            fail.Clear();
            Exception first = null;
            foreach (var callback in run)
            {
                try { callback(); }
                catch (Exception e) { if (first == null) first = e; }
            }
            if (first != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(first).Throw();
        }
    }
}
