/*
 * Reply signal wrapping one int; the parameterless constructor leaves it at zero.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals
{
    public class IntegerSignal : ReplySignal
    {
        public int Integer { get; set; }

        public IntegerSignal() { }

        public IntegerSignal(int integer)
        {
            Integer = integer;
        }
    }
}
