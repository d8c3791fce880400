/*
 * Reply signal wrapping one bool; the empty constructor leaves it false.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    public class BoolSignal : ReplySignal
    {
        public bool Value { get; set; }

        public BoolSignal() { }

        public BoolSignal(bool value)
        {
            Value = value;
        }
    }
}
