/*
 * Changes the home and current person of an IDataService and deletes a person from the tree. Every
 * method casts the service to DataManager and uses its NextDB managers. SetHomePerson and
 * SetCurrentPerson turn PersonID.Any into a concrete person before storing it. DeletePerson works
 * inside one transaction: it moves the home and current person off the person being deleted,
 * detaches that person's spouse and parent relationships through RelationshipExtensions, and then
 * deletes the person.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FTM.Shared;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.CommandDescription;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;


namespace FTM.Data
{
    public static class DataServiceExtensions
    {
        public static PersonID SetHomePerson(this IDataService ds, PersonID newValue)
        {
            var mgr = (DataManager)ds;

            // PersonID.Any asks for a person to be chosen: GetFirstPerson is given the current
            // home person's number, and a null result gives PersonID.None.
            if (newValue == PersonID.Any)
            {
                var p = mgr.NextDB.DbPersonManager.GetFirstPerson((int)ds.HomePerson);
                newValue = p != null ? (PersonID)p.ID : PersonID.None;
            }

            ds.HomePerson = newValue;
            // The home person's sex, name and thumbnail are cached on the service, so they change
            // along with it; the name is the text of the person's name fact, or empty when the
            // person or the fact is missing.
            if (newValue != PersonID.None )
            {
                var hp = mgr.NextDB.DbPersonManager.Get((int) ds.HomePerson);
                ds.HomePersonSex = Utils.TranslateSex(hp?.Sex);
                ds.HomePersonName = hp == null ? string.Empty : mgr.NextDB.DbFactManager.Get(hp.NameFactId)?.Text ?? string.Empty;
                ds.HomePersonPicture = mgr?.People?.Get(ds.HomePerson)?.Photo?.Thumbnail;
            }
            else
            {
                // With no home person the cached values are reset, so they do not go on describing
                // the previous one.
                ds.HomePersonSex = Sex.Unknown;
                ds.HomePersonName = "";
                ds.HomePersonPicture = null;
            }
            return newValue;
        }

        public static PersonID SetCurrentPerson(this IDataService ds, PersonID newValue)
        {
            var mgr = (DataManager)ds;

            if (newValue == PersonID.Any)
            {
                var p = mgr.NextDB.DbPersonManager.GetFirstPerson((int)ds.CurrentPerson);
                newValue = p != null ? (PersonID)p.ID : PersonID.None;
            }

            ds.CurrentPerson = newValue;
            return newValue;
        }

        /// <summary>
        /// Clear the sort ordering on all children in the database
        /// </summary>
        public static void ClearChildOrdering(this IDataService dataService)
        {
            var mgr = (DataManager)dataService;
            mgr.NextDB.DbChildRelationshipManager.ClearChildSortOrder();
        }

        public static PersonData DeletePerson(this IDataService ds, IPerson person)
        {
            PersonData pd = null;
            DataManager mgr = (DataManager)ds;

            using (var tx = mgr.NextDB.BeginTransaction())
            {
                if (ds.HomePerson == person.ID)
                {
                    // SetHomePerson is used here so the cached name, sex and picture follow the
                    // new home person.
                    var newHp = mgr.NextDB.DbPersonManager.GetFirstPerson((int) ds.HomePerson);
                    SetHomePerson(ds, newHp != null ? (PersonID)newHp.ID : PersonID.None);
                }
                if (ds.CurrentPerson == person.ID)
                {
                    PersonID newID = FindNextOfKin(person, ds);
                    // The current person moves only when FindNextOfKin yields a valid ID;
                    // otherwise it stays as it is.
                    if (newID.IsValid)
                    {
                        ds.CurrentPerson = newID;
                    }
                }
                // DetachSpouse and DetachChild swallow their own exceptions, so a failing detach
                // does not stop the deletion below.
                foreach (IRelationship r in person.GetRelationships(false))
                {
                    RelationshipExtensions.DetachSpouse(r, person, ds);
                }
                foreach (IRelationship p in person.GetParents())
                {
                    RelationshipExtensions.DetachChild(p, person, ds);
                }
                if (person is IStickyNoteContainer stickNoteContainer)
                {
                    stickNoteContainer.RemoveAllStickyNotes();
                }
                pd = ds.People.Delete(person);
                tx.Commit();
            }
            return pd;
        }

        /// <summary>
        /// Chooses the next current person in this order: spouse, then father, then mother, then a
        /// child, then the home person. Children are sorted by birth date, and the first one whose
        /// kinship from the home person passes Kinship.IsAncestor wins; if none passes, the
        /// earliest is taken. For example, children sorted A, B where only B passes gives B. The
        /// final check never returns the person itself and falls back to the home person or
        /// PersonID.None.
        /// </summary>
        private static PersonID FindNextOfKin(IPerson person, IDataService dataManager)
        {
            PersonID newID = default(PersonID);
            List<IChild> children = new List<IChild>(person.GetChildren());
            if (person.Spouse != null)
            {
                newID = person.Spouse.ID;
            }
            else if (person.Father != null)
            {
                newID = person.Father.ID;
            }
            else if (person.Mother != null)
            {
                newID = person.Mother.ID;
            }
            else if (children.Count > 0)
            {
                PersonID homePersonID = dataManager.HomePerson;
                children.Sort(new ChildDateComparer(FactTypeID.Birth));
                IChild descendant = children[0];
                foreach (IChild child in children)
                {
                    IKinship kin = dataManager.Kinship.CalculateKinship(homePersonID, child.Person.ID);
                    if (dataManager.Kinship.IsAncestor(kin))
                    {
                        descendant = child;
                        break;
                    }
                }
                newID = descendant.Person.ID;
            }
            else
            {
                newID = (dataManager.HomePerson == person.ID) ? PersonID.None : dataManager.HomePerson;
            }
            if (newID == person.ID)
            {
                if (dataManager.HomePerson != person.ID)
                    newID = dataManager.HomePerson;
                else
                    newID = PersonID.None;
            }

            return newID;
        }
    }
}
