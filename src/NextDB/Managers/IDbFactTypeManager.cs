using System;
using System.Collections.Generic;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The fact type rows of the tree (a new tree starts with the built-in types).</summary>
    public interface IDbFactTypeManager
    {
        event EventHandler<DataEventArgs> FactTypeSaved;

        IDbFactType Get(int id);

        IList<IDbFactType> GetAll();

        int ObjectsCount { get; }

        /// <summary>A new user fact type (id 1000 or more) with the name, saved.</summary>
        IDbFactType CreateFactTypeWithName(string name);

        /// <summary>The fact types whose class has all the bits of info (FactTypeInfo.None: every type).</summary>
        IList<IDbFactType> FindAllWithFactTypeInfo(FactTypeInfo info);

        void RemoveObject(IDbDataObject obj);
    }
}
