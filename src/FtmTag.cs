/*
 * Exposes a database tag record through the ITag interface, reading the name, system flag, color
 * and emphasis straight from the record.
 */
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data;

internal class FtmTag : BaseManaged23<IDbTag>, ITag, IIdentifiable<TagID>
{
    private IManagersProvider _managersProvider;

    /// <summary>
    /// The record ID becomes the TagID.
    /// </summary>
    TagID IIdentifiable<TagID>.ID => (TagID)base.Record.ID;

    /// <summary>
    /// Implemented explicitly, so callers reach this member only through ITag.
    /// </summary>
    string ITag.Name
    {
        get
        {
            return base.Record.Name;
        }
        // Each setter writes the value and saves the record at once, so every property change is a
        // separate save.
        set
        {
            base.Record.Name = value;
            base.Record.Save();
        }
    }

    bool ITag.IsSystem => base.Record.IsSystem;

    int? ITag.Color
    {
        get
        {
            return base.Record.Color;
        }
        set
        {
            base.Record.Color = value;
            base.Record.Save();
        }
    }

    bool ITag.Emphasize
    {
        get
        {
            return base.Record.Emphasize;
        }
        set
        {
            base.Record.Emphasize = value;
            base.Record.Save();
        }
    }

    internal FtmTag(IManagersProvider managersProvider, IDbTag dbTag)
        : base(dbTag)
    {
        _managersProvider = managersProvider;
    }
}
