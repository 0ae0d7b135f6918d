using System;
using FTM.Shared;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A fact (event or attribute) of a person, relationship or place.</summary>
    public interface IFact : IIdentifiable<FactID>, IEquatable<IFact>, IOwned, IMediaContainer, INoteContainer, ICitationContainer, IFormattableEx, IText
    {
        IFactType Type { get; set; }
        IDate Date { get; set; }
        IPlace Place { get; set; }
        new string Text { get; set; }
        bool IsPreferred { get; }
        bool IsPrivate { get; set; }
        bool HasAttachments { get; }
    }
}
