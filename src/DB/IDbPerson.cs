using System;
using System.Collections.Generic;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.DB
{
    /// <summary>
    /// A person row. The name, sex, birth and death columns repeat the person's preferred facts of
    /// those types; the database keeps them in step whenever a fact is saved.
    /// </summary>
    public interface IDbPerson : IDbFactContainer
    {
        /// <summary>The persistent id of the person (PersonID.PID).</summary>
        Guid Guid { get; }

        /// <summary>The text of the sex fact: the Sex value as a number ("0" unknown, "1" male, "2" female).</summary>
        string Sex { get; }

        int NameFactId { get; }

        int SexFactId { get; }

        int BirthFactId { get; }

        int DeathFactId { get; }

        /// <summary>The preferred marriage fact of the preferred relationship, or 0.</summary>
        int MarriageFactId { get; }

        /// <summary>The person's name as stored ("Given /Family/ Suffix").</summary>
        string Name { get; }

        string GivenName { get; }

        string FamilyName { get; }

        string NameSuffix { get; }

        /// <summary>"Given Family Suffix".</summary>
        string FullName { get; }

        /// <summary>"Family, Given Suffix".</summary>
        string FullNameReversed { get; }

        /// <summary>The person's display title ("Family, Given Suffix" unless set otherwise).</summary>
        string Title { get; set; }

        string BirthDate { get; }

        int BirthPlaceID { get; }

        string DeathDate { get; }

        int DeathPlaceID { get; }

        string MarriageDate { get; }

        int MarriagePlaceID { get; }

        int PreferredRelationshipId { get; set; }

        /// <summary>The same value as PreferredRelationshipId (the column's name).</summary>
        int PreferredRelID { get; }

        IDbRelationship PreferredRelationship { get; }

        /// <summary>The id of the preferred parents' child link; setting it also sets the links' Preferred flags.</summary>
        int PreferredChildRelationshipId { get; set; }

        IDbChildRelationship PreferredChildRelationship { get; set; }

        int PreferredMediaFileId { get; set; }

        IDbMediaFile PreferredMediaFile { get; }

        ICropShape PreferredMediaFileCrop { get; set; }

        /// <summary>The relationships in which the person is a partner.</summary>
        IList<IDbRelationship> Relationships { get; }

        /// <summary>The person's links to the relationships of their parents.</summary>
        IList<IDbChildRelationship> ChildRelationships { get; }

        IList<IDbMediaFile> MediaFiles { get; }

        IList<IDbNote> Notes { get; }

        IList<IDbTask> Tasks { get; }

        IList<IDbWebLink> WebLinks { get; }

        /// <summary>The citation links of the person's facts.</summary>
        IList<IDbSourceLink> AssociatedSourceLinks { get; }

        /// <summary>A new task of the person, filled from the data and saved.</summary>
        IDbTask CreateTask(TaskData data);

        /// <summary>A new web link of the person (not saved).</summary>
        IDbWebLink CreateWebLink();

        /// <summary>False once the person has a death or burial kind of fact; with checkAge also when born more than 110 years ago.</summary>
        bool IsLiving(bool checkAge);

        /// <summary>True when one of the person's facts has a place.</summary>
        bool HasPlaces();

        bool FilterMatch(PersonFilterParameters filterParameters);
    }
}
