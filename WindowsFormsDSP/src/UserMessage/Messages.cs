/*
 * Message envelopes passed between panels: P2P names the sender and receiver, and the BaseMessage
 * subclasses carry one to four typed values in public fields that their constructors fill. A
 * sender wraps its values in the class with the matching count and type arguments.
 */
namespace WindowsFormsDSP.UserMessage
{
    /// <summary>
    /// Sender and receiver of a message; dest stays Null unless the sender names one.
    /// </summary>
    public class P2P
    {
        public MsgSource source;
        public MsgSource dest;

        public P2P(MsgSource source)
        {
            this.source = source;
            this.dest = MsgSource.Null;
        }
    }

    /// <summary>
    /// Base of every message body; receivers cast it to the ValueMessage they expect.
    /// </summary>
    public class BaseMessage
    {
    }

    /// <summary>
    /// The type arguments must match on both sides: casting a OneValueMessage&lt;int&gt; to
    /// OneValueMessage&lt;long&gt; fails at run time.
    /// </summary>
    public class OneValueMessage<T> : BaseMessage
    {
        public T value;

        public OneValueMessage(T value)
        {
            this.value = value;
        }
    }

    public class TwoValueMessage<T1, T2> : BaseMessage
    {
        public T1 value1;
        public T2 value2;

        /// <summary>
        /// value1 takes the first argument, value2 the second; receivers read them by that
        /// position.
        /// </summary>
        public TwoValueMessage(T1 value1, T2 value2)
        {
            this.value1 = value1;
            this.value2 = value2;
        }
    }

    public class ThreeValueMessage<T1, T2, T3> : BaseMessage
    {
        public T1 value1;
        public T2 value2;
        public T3 value3;

        public ThreeValueMessage(T1 value1, T2 value2, T3 value3)
        {
            this.value1 = value1;
            this.value2 = value2;
            this.value3 = value3;
        }
    }

    public class FourValueMessage<T1, T2, T3, T4> : BaseMessage
    {
        public T1 value1;
        public T2 value2;
        public T3 value3;
        public T4 value4;

        public FourValueMessage(T1 value1, T2 value2, T3 value3, T4 value4)
        {
            this.value1 = value1;
            this.value2 = value2;
            this.value3 = value3;
            this.value4 = value4;
        }
    }
}
