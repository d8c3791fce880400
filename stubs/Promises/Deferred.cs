// Stand-in for the Promises library: the resolving side of a Promise.
namespace Promises
{
    public class Deferred : Promise
    {
        public void Resolve()
        {
            Settle(true);
        }

        /// <summary>A plain promise carries no value, so the reason given is not kept.</summary>
        public void Reject(object error = null)
        {
            Settle(false);
        }

        public Promise Promise()
        {
            return this;
        }
    }
}
