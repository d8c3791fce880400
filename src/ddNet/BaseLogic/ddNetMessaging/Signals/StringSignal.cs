/*
 * Signal carrying one string, set through the constructor or afterwards; it is null by default.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    public class StringSignal : IddNetSignal
    {
        public string Value { get; set; }

        public StringSignal() { }

        public StringSignal(string value)
        {
            Value = value;
        }
    }
}
