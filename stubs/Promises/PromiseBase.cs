// Stand-in for the Promises library: the callbacks without a value of a Promise<T>, kept one level below it so that a parameterless delegate is not ambiguous.
using System;

namespace Promises
{
    public abstract class PromiseBase<T> : Promise
    {
        public new Promise<T> Done(Action callback)
        {
            base.Done(callback);
            return (Promise<T>)this;
        }

        public new Promise<T> Fail(Action callback)
        {
            base.Fail(callback);
            return (Promise<T>)this;
        }

        public new Promise<T> Always(Action callback)
        {
            base.Always(callback);
            return (Promise<T>)this;
        }
    }
}
