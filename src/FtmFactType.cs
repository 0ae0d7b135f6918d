/*
 * Exposes a fact type row through the shared fact type interface. Each property maps onto a
 * differently named column: Info onto FactClass, Name onto Tag, Label onto Name. Every write goes
 * through one helper that tests the tree's read-only state first.
 */
using FTM.Data.DB;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>
    /// Wraps a stored fact type row. The setters do nothing while the tree is read-only and save the
    /// row at once.
    /// </summary>
    public class FtmFactType : BaseManaged23<IDbFactType>, IFactType
    {
        private readonly IManagersProvider _managersProvider;

        internal FtmFactType(IManagersProvider managersProvider, IDbFactType dbFactType)
            : base(dbFactType)
        {
            _managersProvider = managersProvider;
        }

        /// <summary>
        /// The explicit interface ID casts the base class's integer row ID to the typed fact type
        /// ID.
        /// </summary>
        FactTypeID IIdentifiable<FactTypeID>.ID => (FactTypeID)ID;

        public FactTypeInfo Info
        {
            get => (FactTypeInfo)Record.FactClass;
            set => Save(() => Record.FactClass = (int)value);
        }

        /// <summary>The GEDCOM tag.</summary>
        public string Name
        {
            get => Record.Tag;
            set => Save(() => Record.Tag = value);
        }

        public string Label
        {
            get => Record.Name;
            // A null label is stored as an empty string, while the other string setters store null
            // as given.
            set => Save(() => Record.Name = value ?? string.Empty);
        }

        public string ShortLabel
        {
            get => Record.ShortName;
            set => Save(() => Record.ShortName = value);
        }

        public string AbbreviatedLabel
        {
            get => Record.Abbreviation;
            set => Save(() => Record.Abbreviation = value);
        }

        public string DefaultSentence => Record.SentenceFormat;

        private void Save(System.Action change)
        {
            // Checking first keeps a read-only tree from changing the in-memory row as well as
            // from saving it. Running the change before Record.Save makes the save write the new
            // value.
            if (_managersProvider.CheckReadOnly())
                return;
            change();
            Record.Save();
        }

        public override string ToString() => FactTypeFormatInfo.Default.Format(null, this, null);
    }
}
