// Stand-in for the Promises library: the resolving side of a Promise<T>.
namespace Promises
{
    public class Deferred<T> : Promise<T>
    {
        public void Resolve()
        {
            Settle(true, default(T));
        }

        public void Resolve(T value)
        {
            Settle(true, value);
        }

        public void Reject()
        {
            Settle(false, default(T));
        }

        public void Reject(T value)
        {
            Settle(false, value);
        }

        public Promise<T> Promise()
        {
            return this;
        }
    }
}
