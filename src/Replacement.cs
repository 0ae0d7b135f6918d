/*
 * Fixed pair of the item before and after a replacement, passed with ManagedCollection's
 * ItemReplaced event.
 */
namespace FTM.Data
{
    class Replacement<T>
    {
        T _old;
        T _new;

        public Replacement(T oldItem, T newItem)
        {
            _old = oldItem;
            _new = newItem;
        }

        public T Old
        {
            get { return _old; }
        }

        public T New
        {
            get { return _new; }
        }

    }
}
