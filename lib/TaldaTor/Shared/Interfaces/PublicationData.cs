/*
 * Carries a publication's stored fields as settable properties: its id, name, type text, kind,
 * flag bits, a Context number, an Xml string, and its create and modify times.
 */
using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a publication.</summary>
    public class PublicationData
    {
        public PublicationID ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public PublicationCategory Category { get; set; }
        public PublicationAttributes Attributes { get; set; }
        public int Context { get; set; }
        public string Xml { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
    }
}
