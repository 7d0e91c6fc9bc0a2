// Stand-in for DALTETEC.Core.Signal (studio library): a typed signal that hands its value to its listeners.
using System;

namespace DALTETEC.Core
{
    public class Signal
    {
        private readonly Type valueType;

        public event Action<object> Raised;

        private Signal(Type valueType)
        {
            this.valueType = valueType;
        }

        public static Signal Create<T>()
        {
            return new Signal(typeof(T));
        }

        public void Invoke(object value)
        {
            if (value != null && !valueType.IsInstanceOfType(value))
            {
                throw new ArgumentException("Signal of " + valueType.Name + " invoked with " + value.GetType().Name);
            }
            if (Raised != null)
            {
                Raised(value);
            }
        }
    }
}
