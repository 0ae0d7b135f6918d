/*
 * Applies editing rules for genealogy records: copying citations, creating, editing, moving and
 * deleting facts, re-pointing a fact's place, wiring people into relationships as parents,
 * children and spouses, and adding, deleting, linking and renaming media. Each rule is a static
 * method that takes its containers and data service as arguments. The place rule turns five yes/no
 * conditions into one of fifteen actions through a fixed decision table. The media rules wrap
 * database changes in a transaction or a command. They share a static success flag with a failure
 * handler for the length of one rename command.
 */
using FTM.Data.CommandDescription;
using FTM.DataReadOnly;
using FTM.Extensions;
using FTM.Shared;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.Commands;
using FTM.Shared.IO;
using FTM.Shared.PersonShortView.Check;
using FTM.Shared.PersonView;
using FTM.Shared.RelationshipView;
using FTM.Shared.Utils;
using TaldaTor;
using TaldaTor.Serializer;
using TaldaTor.Serializer.Ancestry;
using TaldaTor.Serializer.GEDCOM;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using TaldaTor.Shared.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows.Forms;

namespace FTM.Data
{
    /// <summary>
    /// Static entry points grouped by record kind; nothing here keeps state between calls except
    /// the success flag in Media.
    /// </summary>
    public static class BusinessRules
    {
        /// <summary>
        /// Creates a new citation in the container from the given citation's data. It then attaches
        /// the same media items and creates fresh note copies, so notes are duplicated while media
        /// are shared.
        /// </summary>
        public static ICitation CopyCitation(ICitationContainer container, ICitation citation)
        {
            CitationData data = new CitationData(citation);
            // The media and note steps run inside the same title scope as the create, before the
            // scope is disposed.
            using (DefaultCommandOwnerTitleScope.OpenCitationScope(data, citation.Master, true))
            {
                // If Create returns null, null is returned and no media or notes are copied.
                ICitation result = container.Citations.Create(data);

                // link the media and copy the notes from the original
                if (result != null)
                {
                    // Attach links the existing media object instead of creating a new one, so
                    // both citations refer to the same media.
                    foreach (IMedia mediaItem in ((IMediaContainer)citation).Media.GetAll())
                    {
                        ((IMediaContainer)result).Media.Attach(mediaItem);
                    }

                    // Each note is rebuilt from its data and created on the new citation, so the
                    // copy owns separate notes.
                    foreach (INote notesItem in ((INoteContainer)citation).Notes.GetAll())
                    {
                        ((INoteContainer)result).Notes.Create(new NoteData(notesItem));
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Fact rules. EditFactPlace chooses its action by ANDing rows of the decision table for
        /// five computed conditions and taking the first column that stays true.
        /// </summary>
        public static class Facts
        {
            const bool Y = true, N = false;
            /// <summary>
            /// First index into decision: a condition that is true reads the TRUTH block, a false
            /// one reads the FALSITY block.
            /// </summary>
            const int TRUTH = 0, FALSITY = 1;

            /// <summary>
            /// Indexed as [truth block, condition, action column]: 2 blocks × 5 conditions × 15
            /// columns. The condition order matches CalculateConditions and the column order
            /// matches the action array, so the three must change together.
            /// </summary>
            static bool[,,] decision = new bool[,,] {
              { {Y,Y,Y, Y,Y,Y, Y,Y,Y, N,N,N, N,N,N},
                {Y,Y,Y, N,N,N, N,N,N, N,N,N, N,N,N},
                {Y,N,N, Y,Y,N, N,N,N, Y,Y,N, N,N,N},
                {Y,Y,N, Y,Y,Y, Y,N,N, Y,Y,Y, Y,N,N},
                {Y,Y,Y, Y,N,Y, N,Y,N, Y,N,Y, N,Y,N} },

              { {Y,Y,Y, N,N,N, N,N,N, Y,Y,Y, Y,Y,Y},
                {N,N,N, Y,Y,Y, Y,Y,Y, Y,Y,Y, Y,Y,Y},
                {N,Y,Y, N,N,Y, Y,Y,Y, N,N,Y, Y,Y,Y},
                {Y,N,Y, Y,Y,N, N,Y,Y, Y,Y,N, N,Y,Y},
                {Y,Y,Y, N,Y,N, Y,N,Y, N,Y,N, Y,N,Y} }
            };

            /// <summary>
            /// Fifteen actions, one per decision column, in the same order; each takes the fact,
            /// the requested name and the place manager and returns the fact.
            /// </summary>
            static Func<IFact, IPlaceName, PlaceManager, IFact>[] action = new Func<IFact, IPlaceName, PlaceManager, IFact>[] {
              (fact, placeName, places) => { return fact;  },                                                   // nothing
              (fact, placeName, places) => { IPlace place = places.Find(placeName); fact.Place = place; return fact; }, // Find Place and assign
              (fact, placeName, places) => { IPlace place = places.Create (placeName); fact.Place = place; return fact; },   // Create Place and assign
              (fact, placeName, places) => { IPlace oldPlace = fact.Place;  // Delete place and clear references

                                             // Every fact that references the place has its place
                                             // cleared before the place itself is deleted.
                                             foreach (IFact reference in places.GetReferences(fact.Place, false)) 
                                             { 
                                               reference.Place = null;
                                             }
                                             
                                             places.Delete(oldPlace); 
                                             
                                             return fact; },  
              (fact, placeName, places) => { IPlace oldPlace = fact.Place;  // Delete place and clear references
                                             
                                             foreach (IFact reference in places.GetReferences(oldPlace, false)) 
                                             { 
                                               reference.Place = null;
                                             }

                                             places.Delete(oldPlace); 
                                             
                                             return fact; },  
              (fact, placeName, places) => { IPlace oldPlace = fact.Place;
                                             // Whether Find returns the old place or a different
                                             // one, every fact that referenced the old place is
                                             // moved onto it.
                                             IPlace newPlace = places.Find (placeName);  // change all so reuse the existing place after first change

                                             // When the name already resolves to the old place,
                                             // nothing is relinked or deleted, so the place that
                                             // was found is never removed.
                                             if (oldPlace.ID != newPlace.ID)
                                             {
                                               foreach (IFact reference in places.GetReferences(oldPlace, false))
                                               {
                                                 reference.Place = newPlace;
                                               }

                                               places.Delete(oldPlace);
                                             }

                                             return fact; },    // Relink and Delete
              (fact, placeName, places) => { IPlace oldPlace = fact.Place;
                                             IPlace newPlace = places.Find (placeName);  // change all so reuse the existing place after first change

                                             if (oldPlace.ID != newPlace.ID)
                                             {
                                               foreach (IFact reference in places.GetReferences(oldPlace, false))
                                               {
                                                 reference.Place = newPlace;
                                               }

                                               places.Delete(oldPlace);
                                             }

                                             return fact; },    // Relink and Delete
                (fact, placeName, places) => { fact.Place.Name = placeName; return fact; },     // change the name of the place we're referecning
                (fact, placeName, places) => { fact.Place.Name = placeName; return fact; },     // change the name of the place we're referecning
                (fact, placeName, places) => { IPlace curPlace = fact.Place;    // set facts place to null and delete old place
                                               
                                               fact.Place = null;

                                               places.Delete(curPlace); 
                                               
                                               return fact; },      
                (fact, placeName, places) => { fact.Place = null;  // set facts place to null 
                                               return fact; },
                (fact, placeName, places) => { IPlace curPlace = fact.Place; 
                                               IPlace newPlace = places.Find (placeName);

                                               // Column 11: the name exists already, and the old
                                               // place, used only by this fact, is deleted after
                                               // the switch unless the name resolves to it.
                                               fact.Place = newPlace; 
                                               
                                               if (curPlace.ID != newPlace.ID)
                                               {
                                                 places.Delete(curPlace);
                                               }
                                               
                                               return fact; },
                (fact, placeName, places) => { IPlace newPlace = places.Find (placeName);
                                               
                                               fact.Place = newPlace; 
                                               
                                               return fact; },
                (fact, placeName, places) => { IPlace curPlace = fact.Place;
                                               // A new place is built from the requested name and
                                               // stored through Create. The old place's DisplayName
                                               // is copied onto it before the old place is deleted,
                                               // because fact.Place still points to the old place
                                               // at that point.
                                               IPlace newPlace = new TaldaTor.Shared.Place() { Name = (PlaceName)placeName };
                                               
                                               newPlace = places.Create ((Place)newPlace);
                                               newPlace.DisplayName = fact.Place.DisplayName;   // we need both components to match
                                               fact.Place = newPlace; 
                                               
                                               places.Delete(curPlace); 
                                               
                                               return fact; },
                (fact, placeName, places) => { IPlace newPlace = new TaldaTor.Shared.Place() { Name = (PlaceName)placeName };

                                               newPlace = places.Create ((Place)newPlace);
                                               newPlace.DisplayName = fact.Place.DisplayName;   // we need both components to match
                                               fact.Place = newPlace; 
                                               
                                               return fact; }
            };

            /// <summary>
            /// Creates a fact in the container. A fact type flagged Family, given to a person, is
            /// redirected to that person's preferred relationship. If the person has none, a
            /// relationship is first added with role "E".
            /// </summary>
            public static IFact CreateFact(IFactContainer container, FactData data)
            {
                // facts of a couple belong to the person's preferred relationship
                if ((data.Type.Info & FactTypeInfo.Family) == FactTypeInfo.Family && container is IPerson)
                {
                    IPerson person = container as IPerson;
                    IRelationship relationship = person.GetPreferredRelationship();

                    if (relationship == null)
                    {
                        relationship = person.AddRelationship("E", null);
                    }

                    container = relationship;
                }

                return container.Facts.Create(data);
            }

            /// <summary>
            /// Copies only the members selected by the mask from data onto the fact and returns the
            /// same fact. A null data returns the fact untouched.
            /// </summary>
            public static IFact EditFact(IFact fact, FactData data, FactMember mask, IDataService manager)
            {
                if (data == null)
                {
                    return fact;
                }

                if ((mask & FactMember.Description) != 0)
                {
                    // A missing Text object or missing inner text both clear the description
                    // instead of leaving the old value.
                    if (data.Text == null || data.Text.Text == null)
                    {
                        ((IText)fact).Text = null;
                    }
                    else
                    {
                        ((IText)fact).Text = data.Text.Text;
                    }
                }

                if ((mask & FactMember.Date) != 0)
                {
                    fact.Date = data.Date;
                }

                if ((mask & FactMember.Place) != 0)
                {
                    // Replaces the place reference only. Cleanup of the previous place is left to
                    // EditFactPlace and DeleteFact.
                    fact.Place = data.Place;
                }

                return fact;
            }

            /// <summary>
            /// Deletes the fact from its owning container when it has one, else through the data
            /// service. It returns the deleted fact's data only in the owned case, so an unowned
            /// fact yields null.
            /// </summary>
            public static FactData DeleteFact(IFact fact, IDataService manager)
            {
                IFactContainer owner = (fact as IOwned).Owner as IFactContainer;
                IPlace orphanPlace = null;

                // a place used only by this fact goes with it
                if (fact.Place != null && manager.Places.GetReferenceCount(fact.Place) == 1)
                {
                    orphanPlace = fact.Place;
                }

                FactData result = null;

                if (owner != null)
                {
                    result = owner.Facts.Delete(fact);
                }
                else
                {
                    manager.Facts.Delete(fact);
                }

                // The orphaned place is removed only after the fact is gone.
                if (orphanPlace != null)
                {
                    manager.Places.Delete(orphanPlace);
                }

                return result;
            }

            /// <summary>
            /// Builds the five conditions in decision-table order: change all, old place null, new
            /// name empty, new name already exists, old place has at most one reference.
            /// </summary>
            static bool[] CalculateConditions(IFact f, IPlaceName newPlaceName, PlaceManager places, bool changeAll)
            {
                return new[] { changeAll, // changeAll or not

                         f.Place == null, // oldPlace is null

                         newPlaceName == null || String.IsNullOrEmpty(newPlaceName.ToString()),    // newPlace is either not set or null / empty

                         !(newPlaceName == null || String.IsNullOrEmpty(newPlaceName.ToString())) && places.Find (newPlaceName) != null,   // newPlace exists

                         (f.Place != null) && (places.GetReferenceCount(f.Place) <= 1) }; // place has only one reference to it (in this case to the fact we're updating)
            }

            /// <summary>
            /// Returns the first true index, so when several columns survive the lowest one wins;
            /// -1 when none survives.
            /// </summary>
            static int GetRuleIndex(bool[] rule)
            {
                for (int index = 0; index < rule.Length; index++)
                {
                    if (rule[index])
                    {
                        return index;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Starts with all fifteen columns allowed and ANDs in one decision row per condition.
            /// Example: with all five conditions false except "old place not null", "name set",
            /// "name exists" and "single reference" true, columns 11 to 14 survive rows 0 to 2. Row
            /// 3 (exists) keeps 11 and 12, and row 4 (single reference) keeps only 11.
            /// </summary>
            static bool[] EvaluateRule(bool[] condition)
            {
                bool[] c = new bool[] {
                           true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };

                for (int cIndex = 0; cIndex < condition.Length; cIndex++)
                {
                    // A false condition selects the FALSITY block, a true one the TRUTH block.
                    int ruleIndex = condition[cIndex] == false ? FALSITY : TRUTH;

                    for (int aIndex = 0; aIndex < c.Length; aIndex++)
                    {
                        c[aIndex] &= decision[ruleIndex, cIndex, aIndex];
                    }
                }

                return c;
            }

            /// <summary>
            /// Runs the action picked from the decision table for this fact and requested name.
            /// Example: without changeAll, a fact with no place and an empty name leaves only
            /// column 0 true, so the fact is returned unchanged.
            /// </summary>
            public static IFact EditFactPlace(IFact fact, IPlaceName newPlaceName, PlaceManager places, bool changeAll)
            {
                IFactContainer owner = (fact as IOwned).Owner as IFactContainer;
                int ruleIndex = GetRuleIndex(EvaluateRule(CalculateConditions(fact, newPlaceName, places, changeAll)));

                return action[ruleIndex](fact, newPlaceName, places);
            }

            /// <summary>
            /// Appends the description to the fact's text after a "/" and marks the fact type as
            /// carrying a description. With changeAll, this applies to every fact that references
            /// the same place. A fact with no place is returned unchanged.
            /// </summary>
            public static IFact MovePlaceToDescription(bool changeAll, string description, IFact fact, IDataService dbManager)
            {
                InstrumentationTracer.TraceEvent(System.Diagnostics.TraceEventType.Information, 2, "Places.MoveToDescription", null);

                if (fact.Place != null)
                {
                    if (changeAll)
                    {
                        List<int> updatedTypes = new List<int>();
                        // References that are not facts are skipped by the type check below.
                        IList<object> references = dbManager.Places.GetReferences(fact.Place, false);

                        if (references != null)
                        {
                            string text;

                            foreach (object reference in references)
                            {
                                if (reference is IFact)
                                {
                                    IFact referencingFact = reference as IFact;

                                    if (string.IsNullOrEmpty(((IText)referencingFact).Text))
                                    {
                                        text = description;
                                    }
                                    else
                                    {
                                        // Example: existing text "Church" and description "London"
                                        // give "Church/London"; empty text gives just "London".
                                        text = ((IText)referencingFact).Text + "/" + description;
                                    }

                                    // Goes through EditFact with only the Description bit set, so
                                    // the date and place of the referencing fact stay as they are.
                                    referencingFact = EditFact(referencingFact, new FactData() { Text = new TaldaTor.Shared.Text(text) }, FactMember.Description, dbManager);

                                    // each fact type is marked only once
                                    if (!updatedTypes.Contains((int)referencingFact.Type.ID))
                                    {
                                        referencingFact.Type.Info |= FactTypeInfo.Description;
                                        updatedTypes.Add((int)referencingFact.Type.ID);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        string text;

                        if (string.IsNullOrEmpty(((IText)fact).Text))
                        {
                            text = description;
                        }
                        else
                        {
                            text = ((IText)fact).Text + "/" + description;
                        }

                        fact = EditFact(fact, new FactData() { Text = new TaldaTor.Shared.Text(text) }, FactMember.Description, dbManager);
                        fact.Type.Info |= FactTypeInfo.Description;
                    }
                }

                return fact;
            }

            /// <summary>
            /// Detaches from the source first and attaches the returned detached fact, so the fact
            /// moves instead of being copied.
            /// </summary>
            public static IFact MoveFact(IFact fact, IFactContainer source, IFactContainer destination)
            {
                IFact detached = source.Facts.Detach(fact);

                return destination.Facts.Attach(detached);
            }
        }

        /// <summary>
        /// Relationship rules. Each takes a FamilyInfo, works on a clone and returns the clone with
        /// its Union or Parents set to the relationship it used or created.
        /// </summary>
        public static class Relationships
        {
            /// <summary>
            /// Filter applied to command descriptions while AttachParent runs.
            /// </summary>
            static readonly string[] AddParentCommandDescriptionFilter = { "RAP", "RAS" };

            /// <summary>
            /// Only when the family has no parents does it create a union and attach the focus
            /// person into it as spouse with role "E" genderized by the person's sex. Otherwise the
            /// clone is returned as it is.
            /// </summary>
            public static FamilyInfo CreateRelationship(FamilyInfo family, string role, IDataService dataManager)
            {
                FamilyInfo result = family.Clone() as FamilyInfo;

                if (result.Parents == null)
                {
                    result.Union = dataManager.Relationships.Create(new RelationshipData());
                    result = AttachSpouse(result, result.FocusPerson, KinshipRole.Genderize("E", result.FocusPerson.Sex), dataManager);
                }

                return result;
            }

            /// <summary>
            /// Links parent as a parent of the family's focus person, preferring an existing
            /// relationship of parent over a new one.
            /// </summary>
            public static FamilyInfo AttachParent(FamilyInfo family, string role, IPerson parent, IDataService dataManager)
            {
                // The filter scope covers every change below, including the early returns.
                using (new CommandDescriptionFilterScope(AddParentCommandDescriptionFilter))
                {
                    FamilyInfo result = family.Clone() as FamilyInfo;
                    bool alreadyChild;

                    foreach (IRelationship relationship in parent.GetRelationships(false))
                    {
                        // With no current parents, the first relationship of parent that has an
                        // empty spouse slot is reused, and the focus person becomes its child.
                        if (family.Parents == null)
                        {
                            if (relationship.Primary == null || relationship.Secondary == null)
                            {
                                result = new FamilyInfo();

                                result.FocusPerson = family.FocusPerson;
                                result.Union = relationship;

                                return AttachChild(result, family.FocusPerson, dataManager);
                            }
                        }

                        if (family.Parents != null)
                        {
                            // With current parents, a relationship joining parent to either
                            // current parent is reused. The focus person is detached from the
                            // current parents and attached to it as a child.
                            if ((relationship.Secondary == parent && relationship.Primary != null && relationship.Primary == family.Parents.Primary) ||
                                (relationship.Secondary == parent && relationship.Primary != null && relationship.Primary == family.Parents.Secondary) ||
                                (relationship.Primary == parent && relationship.Secondary != null && relationship.Secondary == family.Parents.Secondary) ||
                                (relationship.Primary == parent && relationship.Secondary != null && relationship.Secondary == family.Parents.Primary))
                            {
                                result = new FamilyInfo();

                                result.Union = relationship;
                                result.FocusPerson = family.FocusPerson;

                                if (family.Parents != null)
                                {
                                    family.Parents.DetachChild(family.FocusPerson, dataManager);
                                }

                                return AttachChild(result, family.FocusPerson, dataManager);
                            }
                        }
                    }

                    alreadyChild = false;

                    // Checks whether parent is already listed among the children of the current
                    // parents.
                    if (family.Parents != null)
                    {
                        foreach (IChild child in family.Parents.GetChildren(true))
                        {
                            if (child.Person.Equals(parent))
                            {
                                alreadyChild = true;
                                break;
                            }
                        }
                    }

                    // A new parents relationship is made when the slot named by role is already
                    // filled ("F" against Primary, "M" against Secondary), when there are no
                    // parents, or when parent is already a child there. Otherwise parent joins the
                    // existing parents.
                    if ((family.Parents != null && 
                         ((role.Equals("F") && family.Parents.Primary != null) ||
                          (role.Equals("M") && family.Parents.Secondary != null))) ||
                        family.Parents == null || alreadyChild)
                    {
                        result.Parents = dataManager.Relationships.Create(new RelationshipData());

                        result.Parents.AddChild(family.FocusPerson);

                        // When parent was a child of the old parents, the single existing parent
                        // is carried into the new relationship as "W" or "H", keeping the slot it
                        // had.
                        if (alreadyChild)
                        {
                            IPerson curHusb = family.Parents.Primary;
                            IPerson curWife = family.Parents.Secondary;

                            if (curHusb == null && curWife != null)
                            {
                                dataManager.Kinship.AttachSpouse("W", curWife, result.Parents);
                            }

                            if (curWife == null && curHusb != null)
                            {
                                dataManager.Kinship.AttachSpouse("H", curHusb, result.Parents);
                            }
                        }
                    }

                    // The role is turned into its sex and regenerized from "E" before parent is
                    // attached as spouse of the chosen parents relationship.
                    parent = dataManager.Kinship.AttachSpouse(KinshipRole.Genderize("E", KinshipRole.GetSex(role)), parent, result.Parents);

                    // The chosen parents become preferred only when the focus person had no
                    // preferred parents.
                    if ((family.FocusPerson.GetPreferredParents() == null))
                    {
                        family.FocusPerson.SetPreferredParents(result.Parents);
                    }

                    return result;
                }
            }

            /// <summary>
            /// Adds the child to the family's union, first creating one with the focus person as
            /// spouse when none exists.
            /// </summary>
            public static FamilyInfo AttachChild(FamilyInfo family, IPerson child, IDataService dataManager)
            {
                FamilyInfo result = family.Clone() as FamilyInfo;

                if (result.Union == null)
                {
                    result.Union = dataManager.Relationships.Create(new RelationshipData());

                    if (result.FocusPerson != null)
                    {
                        result = AttachSpouse(result, result.FocusPerson, KinshipRole.Genderize("E", result.FocusPerson.Sex), dataManager);
                    }
                }

                dataManager.Kinship.AttachChild(child, result.Union);

                return result;
            }

            /// <summary>
            /// Attaches spouse to the family's union under role, first resolving "E" to a concrete
            /// role and starting a new union when that slot is taken.
            /// </summary>
            public static FamilyInfo AttachSpouse(FamilyInfo family, IPerson spouse, string role, IDataService dataManager)
            {
                FamilyInfo result = family.Clone() as FamilyInfo;

                if (role.Equals("E"))
                {
                    // If union is not null and has missing element the role is the missing element
                    // Otherwise the role is genderized based on the opposite gender as the focus person
                    // Unless the focus person is androgynous

                    if (result.Union != null && (result.Union.Primary == null || result.Union.Secondary == null))
                    {
                        // Example: a union with Primary set and Secondary empty gives "W"; an
                        // empty Primary gives "H".
                        role = result.Union.Primary != null ? "W" : "H";
                    }
                    else
                    { 
                        // Without a half-filled union, the role follows the focus person's
                        // reversed sex. An "E" result, for a sex that yields no gendered role,
                        // becomes "W".
                        role = KinshipRole.Genderize(role, result.FocusPerson.Sex.Reverse());
                        role = role.Equals("E") ? "W" : role;
                    }
                }

                if (result.Union != null)
                {
                    // If the union is already started and the provided role already the spouse then force a new union

                    if ((role.Equals("H")   && result.Union.Primary != null) ||
                        (role.Equals("W") && result.Union.Secondary != null))
                    {
                        // Clearing Union and Child makes the block below create a fresh union
                        // instead of overwriting the filled slot.
                        result.Child = null;
                        result.Union = null;
                    }
                }
                if (result.Union == null)
                {
                    result.Union = dataManager.Relationships.Create(new RelationshipData());

                    if (result.Union != null)
                    {
                        // A new union receives the focus person under the reversed role before the
                        // spouse is added under role.
                        dataManager.Kinship.AttachSpouse(KinshipRole.ReverseGender(role), result.FocusPerson, result.Union);
                    }
                }

                if (result.Union != null)
                {
                    dataManager.Kinship.AttachSpouse(role, spouse, result.Union);
                }

                return result;
            }
        }

        /// <summary>
        /// Media rules for adding, deleting, linking, unlinking and renaming media on a container.
        /// </summary>
        public static class Media
        {
            /// <summary>
            /// Set by Rename and cleared by ReportCommandFailure while a rename command runs. It is
            /// shared by all callers.
            /// </summary>
            private static bool success;

            /// <summary>
            /// Turns each file path into MediaData stamped with the current time as a string, the
            /// given folder as ParentID and type OtherFile. It then hands the list to the list
            /// overload.
            /// </summary>
            public static IList<IMedia> Add(IMediaContainer mediaContainer, IList<string> fileList, IList<string> categoryList, int curentMediaFolder)
            {
                List<MediaData> fileListData = new List<MediaData>();
                foreach (string file in fileList)
                {
                    fileListData.Add(new MediaData()
                    {
                        Caption = String.Empty,
                        Date = DateTime.Now.ToString(),
                        Description = String.Empty,
                        ParentID = curentMediaFolder,
                        Filename = file,
                        FileType = FileTypeEnum.OtherFile
                    });
                }

                return Add(mediaContainer, fileListData, categoryList);
            }

            public static IMedia Add(IMediaContainer mediaContainer, MediaData data, IList<string> categoryList)
            {
                // Wraps one item in a list; FirstOrDefault yields null when the list overload
                // creates nothing.
                return Add(mediaContainer, new List<MediaData>() { data }, categoryList).FirstOrDefault();
            }

            /// <summary>
            /// Creates every item and adds the given categories to each, skipping categories it
            /// already has. A null container or an empty list returns an empty list without opening
            /// a transaction.
            /// </summary>
            public static IList<IMedia> Add(IMediaContainer mediaContainer, IList<MediaData> dataList, IList<string> categoryList)
            {
                List<IMedia> result = new List<IMedia>();

                if (mediaContainer != null && dataList != null && dataList.Count > 0)
                {
                    List<string> filenameList = new List<string>(dataList.Count);

                    foreach (MediaData mediaData in dataList)
                    {
                        filenameList.Add(mediaData.Filename);
                    }

                    // All creations share one transaction, and Complete is only reached after
                    // every item was created.
                    using (FtmTransactionScope transaction = new FtmTransactionScope())
                    {
                        foreach (MediaData mediaData in dataList)
                        {
                            IMedia createdMedia = mediaContainer.Media.Create(mediaData);

                            if (categoryList != null && categoryList.Count > 0)
                            {
                                foreach (string categoryItem in categoryList)
                                {
                                    if (!createdMedia.Categories.Contains(categoryItem))
                                    {
                                        createdMedia.Categories.Add(categoryItem);
                                    }
                                }
                            }

                            result.Add(createdMedia);
                        }

                        transaction.Complete();
                    }
                }

                return result;
            }

            /// <summary>
            /// Deletes each media item through the data service and, for source, citation, person,
            /// fact and relationship containers, from the container too. It collects the item file
            /// names and backup paths and can send them to a delete-files command. It returns the
            /// items handled, stopping early on cancellation.
            /// </summary>
            public static IList<IMedia> Delete(
                IDataService dataService,
                IMediaContainer mediaContainer,
                IList<IMedia> mediaList,
                IAlbumWalkTapFilePool albumWalkTapFilePool,
                bool recycleItems,
                CancellationToken token = default,
                Action<int, int, string> onMediaFileDeleting = null)
            {
                List<IMedia> result = new List<IMedia>();

                if (mediaContainer != null && mediaList != null && mediaList.Count > 0)
                {
                    List<string> filenameList = new List<string>(mediaList.Count);

                    int n = 0;
                    int count = mediaList.Count;

                    foreach (IMedia mediaItem in mediaList)
                    {
                        // n is incremented before the cancellation check, so the progress callback
                        // gets 1-based positions out of count.
                        n++;

                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        if (onMediaFileDeleting != null)
                        {
                            onMediaFileDeleting(n, count, mediaItem.Caption);
                        }

                        // The backup file is held back while the database delete runs and released
                        // again in the finally block, even when the delete throws.
                        if (mediaItem.Backuper != null)
                        {
                            mediaItem.Backuper.IsNeedDeleteMediaBackupFile = false;
                        }

                        try
                        {
                            if (dataService != null)
                            {
                                ((IMediaContainer)dataService).Media.Delete(mediaItem);
                            }

                            // The container delete runs only if the item is still found there by
                            // ID after the data service delete.
                            if (mediaContainer is ISource || mediaContainer is ICitation || mediaContainer is IPerson || mediaContainer is IFact || mediaContainer is IRelationship)
                            {
                                if (mediaContainer.Media.Get(mediaItem.ID) != null)
                                {
                                    mediaContainer.Media.Delete(mediaItem);
                                }
                            }

                            filenameList.Add(mediaItem.Filename);

                            // Backuper may be null, so the backup path is optional and only added
                            // when non-empty.
                            string backupPath = mediaItem.Backuper?.GetBackupPath();
                            if (!string.IsNullOrEmpty(backupPath))
                            {
                                filenameList.Add(backupPath);
                            }

                            result.Add(mediaItem);
                        }
                        finally
                        {
                            // after the database has committed the delete it is safe to clean-up the backup

                            if (mediaItem.Backuper != null)
                            {
                                mediaItem.Backuper.IsNeedDeleteMediaBackupFile = true;
                            }
                        }
                    }

                    // File removal happens as one command after the loop, with notifications
                    // turned off around it.
                    if (recycleItems)
                    {
                        CommandManager.Current.DoNoSendNotification = true;
                        CommandManager.Current.Execute(new Commands.CommandDeleteFiles(filenameList));
                        CommandManager.Current.DoNoSendNotification = false;
                    }
                }

                // A null pool skips clearing file entries; the deleted items are still returned.
                if (albumWalkTapFilePool == null)
                {
                    return result;
                }

                foreach (IMedia imedia in result)
                {
                    albumWalkTapFilePool.Clear(imedia?.Filename);
                }

                return result;
            }

            /// <summary>
            /// Attaches each item to the container; a null container or an empty list does nothing.
            /// </summary>
            public static void Link(IMediaContainer mediaContainer, IList<IMedia> mediaList)
            { 
                if (mediaContainer != null && mediaList != null && mediaList.Count > 0)
                {
                    foreach (IMedia mediaItem in mediaList)
                    {
                        mediaContainer.Media.Attach(mediaItem);
                    }
                }
            }

            /// <summary>
            /// Detaches each item from the container. For a fact container, media owned by a
            /// citation is detached from that citation instead.
            /// </summary>
            public static void Unlink(IMediaContainer mediaContainer, IList<IMedia> mediaList)
            {
                if (mediaContainer != null && mediaList != null && mediaList.Count > 0)
                {
                    foreach (IMedia mediaItem in mediaList)
                    {
                        IMediaContainer container = mediaContainer;

                        if (mediaContainer is IFact && mediaItem is IOwned && (mediaItem as IOwned).Owner is ICitation)
                        {
                            container = (mediaItem as IOwned).Owner as IMediaContainer;
                        }

                        container.Media.Detach(mediaItem);
                    }
                }
            }

            /// <summary>
            /// Runs a rename-file command and updates Filename only when no command failure was
            /// reported. It returns false only when an exception escapes, and does nothing for a
            /// null item or empty name.
            /// </summary>
            public static bool Rename(IMedia mediaItem, string newName)
            {
                try
                {
                    if (mediaItem != null && !string.IsNullOrEmpty(newName))
                    {
                        // The flag is reset before the command so that a failure reported by the
                        // handler during Execute can clear it.
                        success = true;

                        CommandManager.Current.DoNoSendNotification = true;
                        // The failure handler is subscribed only around this one Execute call.
                        CommandManager.Current.CommandFailed += ReportCommandFailure;
                        CommandManager.Current.Execute(new Commands.CommandRenameFile(mediaItem.Filename, newName));
                        CommandManager.Current.CommandFailed -= ReportCommandFailure;
                        CommandManager.Current.DoNoSendNotification = false;

                        if (success)
                        {
                            mediaItem.Filename = newName;
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Records the failure for Rename and shows the exception message in a message box.
            /// </summary>
            private static void ReportCommandFailure(object sender, FTM.Shared.EventArgs<Exception> args)
            {
                success = false;
                System.Windows.Forms.MessageBox.Show(args.Data.Message, GlobalStrings.EditMediaFileErrorTitle);
            }
        }
    }
}
