using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The notes of an owner (at most one of each type) or of the whole tree.</summary>
    public abstract class NoteManager : Manager2<NoteID, INote, NoteData>
    {
        protected NoteManager(MyCache<INote> cache) : base(cache)
        {
        }

        /// <summary>The note of this type, or null.</summary>
        public INote Find(NoteType type) => Find(note => note.Type == type);
    }
}
