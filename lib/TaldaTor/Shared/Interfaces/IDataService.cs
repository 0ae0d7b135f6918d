using System;
using System.Collections.Generic;
using System.Drawing;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>
    /// The data of one tree as the shared layer sees it: the home and current person, the managers of
    /// people, facts, places and relationships, kinship, and the filters and citation texts of the source views.
    /// </summary>
    public interface IDataService
    {
        PersonID HomePerson { get; set; }
        Sex HomePersonSex { get; set; }
        string HomePersonName { get; set; }
        Image HomePersonPicture { get; set; }
        PersonID CurrentPerson { get; set; }

        PersonManager People { get; }
        FactManager Facts { get; }
        PlaceManager Places { get; }
        RelationshipManager Relationships { get; }
        IKinshipManager Kinship { get; }

        bool PersonHasAKA(PersonID id);
        IEnumerable<PersonID> PeopleWithAKA { get; }

        Predicate<IPerson> FilterPerson_All();
        Predicate<IPerson> FilterPerson_ByMedia(MediaID id, bool deep);
        Predicate<IPerson> FilterPerson_ByCitation(SourceID id);

        Predicate<IMedia> FilterMedia_All();
        Predicate<IMedia> FilterMedia_ByType(string type);
        Predicate<IMedia> FilterMedia_ByID(MediaID id);
        Predicate<IMedia> FilterMedia_ByCategory(string category);
        Predicate<IMedia> FilterMedia_ByPerson(PersonID id, bool deep);
        Predicate<IMedia> FilterMedia_ByMasterSource(SourceID id, bool deep);

        Predicate<IMasterSource> FilterMasterSource_ByRepository(RepositoryID id);
        Predicate<IMasterSource> FilterMasterSource_ByCitation(SourceID id);
        Predicate<IMasterSource> FilterMasterSource_ByMedia(MediaID id, bool deep);

        Predicate<IRepository> FilterRepository_ByCitation(SourceID id);

        Predicate<ICitation> FilterCitation_All();
        Predicate<ICitation> FilterCitation_ByID(SourceID id);
        Predicate<ICitation> FilterCitation_ByRepository(RepositoryID id);
        Predicate<ICitation> FilterCitation_ByMasterSource(SourceID id);
        Predicate<ICitation> FilterCitation_ByPerson(PersonID id);
        Predicate<ICitation> FilterCitation_ByMedia(MediaID id);

        /// <summary>The evidence score of a citation from its four quality answers (null = not answered).</summary>
        int CalculateEvidenceScore(bool? original, bool? clear, bool? primary, bool? direct);
        string GenerateCitationFootnote(IMasterSource masterSource, IRepository repository, string detail, string citation);
        string GenerateCitationAbbreviation(IMasterSource masterSource, string detail);
    }
}
