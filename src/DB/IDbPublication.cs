using System;

namespace FTM.Data.DB
{
    /// <summary>
    /// A publication row (book, chart, report): its description and its content as XML.
    /// Category and Attributes hold PublicationCategory and PublicationAttributes values; Size is
    /// the length of Xml; ModifyDate changes with every change of the row.
    /// </summary>
    public interface IDbPublication : IDbDataObject
    {
        string Name { get; set; }

        string Type { get; set; }

        int Category { get; set; }

        int Attributes { get; set; }

        int Context { get; set; }

        string Xml { get; set; }

        int Size { get; }

        DateTime CreateDate { get; }

        DateTime ModifyDate { get; }
    }
}
