// Replacement for a library that cannot be had: a pair of values (AC.Shared.Utility.Pair).

namespace AC.Shared.Utility
{
    public class Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; }

        public T2 Second { get; }
    }
}
