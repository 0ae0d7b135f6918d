using System;
using System.Collections.Generic;
using System.Linq;
using Ancestry.PersonModel;
using FTM.Data.Properties;

namespace FTM.Data.PersonModel {
  /// <summary>
  /// Mainly aids in the decision of matching FamilySearch duplicates
  /// </summary>
  public class FamilySearchUtilities {
    /// <summary>
    /// Maps each ordinance to the relation types searched for a replacement target. Types not
    /// listed get no relative search.
    /// </summary>
    public readonly Dictionary<EventType, FamilyRelationType[]> LDSOrdinances = new Dictionary<EventType, FamilyRelationType[]> {
      { EventType.Baptism, new[] { FamilyRelationType.ChildBiological, FamilyRelationType.ChildAdoptive, FamilyRelationType.ChildStep }},
      { EventType.Endowment, new[] { FamilyRelationType.ChildBiological, FamilyRelationType.ChildAdoptive, FamilyRelationType.ChildStep }},
      { EventType.SealingToParents, new[] { FamilyRelationType.Father, FamilyRelationType.Mother }},
      { EventType.SealingToSpouse, new[] { FamilyRelationType.Spouse }}
    };

    /// <summary>
    /// Returns eventA when the targets of both events carry the same FamilySearch ID, otherwise null.
    /// </summary>
    /// <param name="eventA"></param>
    /// <param name="eventB"></param>
    /// <param name="containerA"></param>
    /// <param name="containerB"></param>
    /// <returns></returns>
    public Event CheckForMatchingFsId(Event eventA, Event eventB, Container containerA, Container containerB) {
      if (eventA == null || eventB == null || containerA == null || containerB == null) {
        return null;
      }

      var personA = containerA.GetPerson(eventA.TargetGid);
      if (personA == null) {
        return null;
      }

      var personB = containerB.GetPerson(eventB.TargetGid);
      if (personB == null) {
        return null;
      }

      var idA = personA.Identifiers.FirstOrDefault(id => id.Type == IdentifierType.FamilySearch);
      var idB = personB.Identifiers.FirstOrDefault(id => id.Type == IdentifierType.FamilySearch);
      // A missing or empty ID never matches, even on both sides, so two people without
      // FamilySearch IDs are never treated as the same target.
      if (idA == null || string.IsNullOrEmpty(idA.Value) || idB == null || string.IsNullOrEmpty(idB.Value)) {
        return null;
      }

      // Ordinal, case-sensitive comparison of the two ID strings.
      if (idA.Value.Equals(idB.Value)) {
        return eventA;
      }
      return null;
    }

    /// <summary>
    /// Given the target person B, compare to person A for the same family event, and if we find that person A was told to seal to Alice, but Alice used to have a TargetGid "C" and now she has "D".
    /// TargetGid "C" is now missing in the reconciled file. We find that missing target Gid for our intended ordinance!
    /// </summary>
    /// <param name="eventA"></param>
    /// <param name="personB"></param>
    /// <param name="containerA"></param>
    /// <param name="containerB"></param>
    /// <returns></returns>
    public GID FindTargetForMatchingFsId(Event eventA, Person personB, Container containerA, Container containerB) {
      if (eventA == null || personB == null || containerA == null || containerB == null) {
        return null;
      }

      var personA = containerA.GetPerson(eventA.TargetGid);
      if (personA == null) {
        return null;
      }

      var idA = personA.Identifiers.FirstOrDefault(id => id.Type == IdentifierType.FamilySearch);
      if (idA == null || string.IsNullOrEmpty(idA.Value)) {
        return null;
      }

      // personA has FamilySearch ID
      var idB = personB.Identifiers.FirstOrDefault(id => id.Type == IdentifierType.FamilySearch);
      if (idB != null && !string.IsNullOrEmpty(idB.Value) && idB.Value.Equals(idA.Value)) {
        return personB.Gid;
      }

      // personB has no matching FamilySearch ID

      //find target using person family relation
      var relations = GetFamilyRelations(eventA.Type);

      // Fallback: search personB's relatives of the kinds listed for this ordinance. Relations
      // whose target is absent from containerB or has no FamilySearch ID are skipped. The first
      // match in personB.Family order wins, else null. Event types without an entry get an empty
      // relation list, so they always return null here.
      var entryPairs = personB.Family.Where(f => relations.Contains(f.Type)).Select(familyRelation => new {
        familyRelation,
        person = containerB.GetPerson(familyRelation.TargetGid)
      }).Where(c => c.person != null).Select(c => new {
        c,
        fsid = c.person.Identifiers.FirstOrDefault(id => id.Type == IdentifierType.FamilySearch)
      }).Where(c => c.fsid != null && !string.IsNullOrEmpty(c.fsid.Value)).Where(c => c.fsid.Value.Equals(idA.Value));
      //return first fs id else null;
      return (from  entry in  entryPairs select entry.c.familyRelation.TargetGid).FirstOrDefault();
    }

    public IEnumerable<FamilyRelationType> GetFamilyRelations(EventType eventType) {
      // Unlisted types and null entries give an empty sequence, so callers can use Contains
      // without a null check.
      if (LDSOrdinances.ContainsKey(eventType) && LDSOrdinances[eventType] != null) {
        return LDSOrdinances[eventType];
      } else {
        return new FamilyRelationType[0];
      }
    }
  }
}
