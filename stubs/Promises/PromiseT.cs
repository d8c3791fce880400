// Stand-in for the Promises library: a promise that carries a value on resolve or reject.
using System;

namespace Promises
{
    public class Promise<T> : PromiseBase<T>
    {
        public T Value { get; private set; }

        public Promise<T> Done(Action<T> callback)
        {
            Done(() => callback(Value));
            return this;
        }

        public Promise<T> Fail(Action<T> callback)
        {
            Fail(() => callback(Value));
            return this;
        }

        protected void Settle(bool resolved, T value)
        {
            if (State != States.Pending) return;
            Value = value;
            Settle(resolved);
        }
    }
}
