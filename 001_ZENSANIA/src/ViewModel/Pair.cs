namespace ZENSANIA.ViewModel
{
    /// <summary>
    /// An item and its position in a sequence, as EnumerableExtensions.IndexOf pairs them.
    /// </summary>
    public class Pair<T1, T2>
    {
        public T1 a;
        public T2 i;

        public Pair(T1 a, T2 i)
        {
            this.a = a;
            this.i = i;
        }
    }
}
