/*
 * Exposes person color-coding as IDynamicFilterManager on top of a database-level dynamic filter
 * manager, which stores colored groups of persons (own-person, ancestors, descendants,
 * ancestors-with-descendants, four-color grandparent lines and custom groups). Each mutating
 * public operation opens a color-coding command from ColorCodingCommandCreator in a using block,
 * changes groups inside that scope and then clears the cached "any group exists" flag, so
 * IsAnyColorGroup queries ObjectsCount again. Group membership is worked out from family relations
 * supplied by the people manager, the data manager or the FtmPersonManager database layer, and
 * query results are mapped to PersonGroupInfo objects. Update and invalidation events from the
 * database manager are re-raised, and its Saved event also clears the cached flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.Commands;
using FTM.Data.Commands.ColorCoding;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Managers;
using FTM.Device.DataOperation.Files.Dynamic;
using FTM.Shared.DataObjectProvider.DynamicFilters;
using JetBrains.Annotations;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;
using IPerson = TaldaTor.Shared.Interfaces.IPerson;
using PersonData = TaldaTor.Shared.Interfaces.PersonData;
using Sex = TaldaTor.Shared.Interfaces.Sex;

namespace FTM.Data
{
    public class FtmDynamicFilterManager : IDynamicFilterManager
    {
        /// <summary>
        /// Supplies the People collection and the ancestor, descendant and ancestors-descendants
        /// walks used to rebuild group membership.
        /// </summary>
        private readonly DataManager                    _dataManager;
        /// <summary>
        /// Also cast to FtmPersonManager by the four-color and descendant helpers; when that cast
        /// fails, those helpers fall back to empty results.
        /// </summary>
        private readonly PersonManager                  _peopleManager;
        /// <summary>
        /// Taken from the data manager's NextDB in the constructor; all group storage, queries and
        /// update scheduling go through it.
        /// </summary>
        private readonly IDbDynamicFilterManager        _dbDynamicFilterManager;
        /// <summary>
        /// Tri-state cache for IsAnyColorGroup: null means unknown and forces a new ObjectsCount
        /// query. Every method that creates or deletes groups resets it to null, and so does the
        /// Saved handler.
        /// </summary>
        private          bool?                          _isAnyColorGroup;

        /// <summary>
        /// Raised whenever the database manager reports a filter update; the payload carries only
        /// the filter ID and its first color.
        /// </summary>
        public event EventHandler<DynamicFilterUpdateInfo> DynamicFilterUpdated;
        public event EventHandler DynamicFiltersInvalidated;

        public FtmDynamicFilterManager(DataManager dataManager)
        {
            _dataManager = dataManager;
            _dbDynamicFilterManager = _dataManager.NextDB.DbDynamicFilterManager;
            _peopleManager = _dataManager.People;

            // Re-raises with the original sender and copies filter.Color1 only, so any further
            // colors of a multi-color filter are not passed on.
            _dbDynamicFilterManager.DynamicFilterUpdated += (obj, filter)
                => DynamicFilterUpdated?.Invoke(obj, new DynamicFilterUpdateInfo { FilterID = filter.ID, Color = filter.Color1 });
            // The database event's argument is dropped and listeners receive null EventArgs.
            _dbDynamicFilterManager.DynamicFiltersInvalidated += (obj, param) => DynamicFiltersInvalidated?.Invoke(obj, null);
            // A save can change the number of stored groups, so the handler clears the cached
            // flag.
            _dbDynamicFilterManager.Saved += OnDbDynamicFilterManager_Saved;
        }

        /// <summary>
        /// Looks up the color of the person's own Person-type group; null when the person has none.
        /// </summary>
        public Color? GetColorForPerson(long personId)
        {
            return _dbDynamicFilterManager.ColorForGroup(personId, DynamicFilterType.Person);
        }

        /// <summary>
        /// Unlike the int overload below, this returns the raw nullable colors for the person and
        /// does not filter out empty ones.
        /// </summary>
        public IEnumerable<Color?> GetColorsForPerson(long personId)
        {
            return _dbDynamicFilterManager.GetColorsForCurrentPerson(personId);
        }

        public Color? GetColorForAncestors(long personId)
        {
            return _dbDynamicFilterManager.ColorForGroup(personId, DynamicFilterType.Ancestors);
        }

        public Color? GetColorForDescenders(long personId)
        {
            return _dbDynamicFilterManager.ColorForGroup(personId, DynamicFilterType.Descenders);
        }

        public Color? GetColorForAncestorsDescendants(long personID)
        {
            return _dbDynamicFilterManager.ColorForGroup(personID, DynamicFilterType.AncestorsDescendants);
        }

        /// <summary>
        /// Asks for the root's four-color group and wraps the result only when at least four colors
        /// come back. For example, three colors give null, while four or more go to QuadColor.
        /// </summary>
        public QuadColor? GetFourColorsForAncestorsDescendants(long personId, bool includeDescendants)
        {
            var colors = _dbDynamicFilterManager.ColorsForFourColorGroup(personId, includeDescendants).ToList();
            return colors.Count >= 4 ? new QuadColor(colors) : null;
        }

        /// <summary>
        /// Runs the same four-color query and count check as GetFourColorsForAncestorsDescendants.
        /// </summary>
        public QuadColor? GetFourColorsForPerson(long personId, bool includeDescendants)
        {
            var colors = _dbDynamicFilterManager.ColorsForFourColorGroup(personId, includeDescendants).ToList();
            return colors.Count >= 4 ? new QuadColor(colors) : null;
        }

        /// <summary>
        /// Overload resolution picks this version when an int is passed and the long version for a
        /// long. This one drops Color.Empty entries and materializes the rest as a list.
        /// </summary>
        public IList<Color> GetColorsForPerson(int personId)
        {
            return _dbDynamicFilterManager.GetColorsForPerson(personId).Where(color => !color.IsEmpty).ToList();
        }

        /// <summary>
        /// Async counterpart of the int overload: it awaits the database query with the token, then
        /// removes Color.Empty entries in the same way.
        /// </summary>
        public async Task<IList<Color>> GetColorsForPersonAsync(int personId, CancellationToken ct = default)
        {
            return (await _dbDynamicFilterManager.GetColorsForPersonAsync(personId, ct)).Where(color => !color.IsEmpty).ToList();
        }

        /// <summary>
        /// Chooses the undo/notification command for a change to the person's own colors. It is
        /// DeleteColor when no colors remain, ChangeColor when a Person-type group color already
        /// exists, and AddColor otherwise. The lookup happens before any group is changed, so it
        /// reflects the earlier state.
        /// </summary>
        private IColorCodingCommand GetColorCodingContext(long personId, bool hasColors)
        {
            var person = _dataManager.People.Get((int)personId);

            if (!hasColors)
            {
                return ColorCodingCommandCreator.Create<CommandColorCodingDeleteColor>(person);
            }

            return _dbDynamicFilterManager.ColorForGroup(personId, DynamicFilterType.Person).HasValue
                       ? ColorCodingCommandCreator.Create<CommandColorCodingChangeColor>(person)
                       : ColorCodingCommandCreator.Create<CommandColorCodingAddColor>(person);
        }

        /// <summary>
        /// A null or empty list counts as removing the person's own group. Any other list replaces
        /// or creates that group with the given colors.
        /// </summary>
        public void SetColorsForPerson(long personId, IList<Color?> colors)
        {
            bool hasColors = colors != null && colors.Count > 0;
            // The command is created before the group change and disposed after it, so the
            // database work runs inside its scope.
            using (GetColorCodingContext(personId, hasColors))
            {
                if (hasColors)
                    _dbDynamicFilterManager.CreateCurrentPersonGroup(personId, colors);
                else
                {
                    _dbDynamicFilterManager.DeleteGroup(personId, DynamicFilterType.Person);
                }

                _isAnyColorGroup = null;
            }
        }

        /// <summary>
        /// Uses the Clear command when no color is given and passes hadColors. Otherwise it uses
        /// the Change command and passes !hadColors, which is true when the root had no ancestor
        /// coloring before.
        /// </summary>
        private static IColorCodingCommand GetColorCodingAllAncestorsContext(IPerson person, bool hadColors, bool hasColors)
        {
            if (!hasColors)
            {
                return ColorCodingCommandCreator.Create<CommandColorCodingClearAncestorsColor>(person, hadColors, true);
            }

            return ColorCodingCommandCreator.Create<CommandColorCodingChangeAncestorsColor>(person, !hadColors, true);
        }

        /// <summary>
        /// Keeps at most one single-color ancestor group per root, either Ancestors or
        /// AncestorsDescendants, and includeDescendants picks which kind. Both existing colors are
        /// read before the command is opened, so hadColors reflects the earlier state. If both
        /// kinds exist and a color is given, none of the branches below applies and no group is
        /// changed.
        /// </summary>
        public void ColorAllAncestors([NotNull] IPerson rootPerson, Color? color, bool includeDescendants)
        {
            var ancestorsColor = _dbDynamicFilterManager.ColorForGroup((int)rootPerson.ID, DynamicFilterType.Ancestors);
            var ancestorsDescendantsColor = _dbDynamicFilterManager.ColorForGroup((int)rootPerson.ID, DynamicFilterType.AncestorsDescendants);
            bool hadColors = ancestorsColor.HasValue || ancestorsDescendantsColor.HasValue;
            bool hasColors = color.HasValue;
            using (GetColorCodingAllAncestorsContext(rootPerson, hadColors, hasColors))
            {
                if (hasColors)
                {
                    // The single color is wrapped in an array because group creation takes a color
                    // list.
                    var colors = new[] { color.Value };

                    // With no existing group, only the kind that includeDescendants asks for is
                    // created.
                    if (!ancestorsColor.HasValue && !ancestorsDescendantsColor.HasValue)
                    {
                        if (includeDescendants)
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.AncestorsDescendants, colors);
                        else
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.Ancestors, colors);
                    }
                    else if (ancestorsColor.HasValue && !ancestorsDescendantsColor.HasValue)
                    {
                        if (includeDescendants)
                        {
                            // Switching from Ancestors to AncestorsDescendants deletes the old
                            // kind first, so the root does not keep both. For example, an existing
                            // Ancestors color plus includeDescendants=true gives a delete followed
                            // by a create.
                            _dbDynamicFilterManager.DeleteGroup((int)rootPerson.ID, DynamicFilterType.Ancestors);
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.AncestorsDescendants, colors);
                        }
                        else
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.Ancestors, colors);
                    }
                    else if (!ancestorsColor.HasValue && ancestorsDescendantsColor.HasValue)
                    {
                        if (includeDescendants)
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.AncestorsDescendants, colors);
                        else
                        {
                            // This is the reverse switch: the AncestorsDescendants group is
                            // dropped before an Ancestors group is created.
                            _dbDynamicFilterManager.DeleteGroup((int)rootPerson.ID, DynamicFilterType.AncestorsDescendants);
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.Ancestors, colors);
                        }
                    }
                }
                else
                {
                    // A null color clears whichever of the two kinds exist.
                    if (ancestorsColor.HasValue)
                        _dbDynamicFilterManager.DeleteGroup((int)rootPerson.ID, DynamicFilterType.Ancestors);
                    if (ancestorsDescendantsColor.HasValue)
                        _dbDynamicFilterManager.DeleteGroup((int)rootPerson.ID, DynamicFilterType.AncestorsDescendants);
                }

                _isAnyColorGroup = null;
            }
        }

        /// <summary>
        /// Applies a single Descenders-group color under the root's ID, narrowed to int; a null
        /// color removes the group.
        /// </summary>
        public void ColorAllDescendants(IPerson rootPerson, Color? color)
        {
            ApplyColorDescendants((int)rootPerson.ID, color);
        }

        /// <summary>
        /// Passes null for the person list, so only the group's color and name are sent to the
        /// database manager.
        /// </summary>
        public void UpdateCustomGroup(long groupId, Color? color, string name)
        {
            UpdateCustomGroup(groupId, null, color, name);
        }

        /// <summary>
        /// Forwards directly to the database manager; the result depends entirely on its stored
        /// group membership.
        /// </summary>
        public long GetOldestAncestorIdInPersonGroup(long groupId, long personId)
        {
            return _dbDynamicFilterManager.GetOldestAncestorIdInPersonGroup(groupId, personId);
        }

        public void AddPersonColorCoding(IPerson person, FamilyInfo family, string role)
        {

        }

        /// <summary>
        /// Collects the IDs of persons that the people manager can no longer find, then deletes all
        /// their group memberships. The whole batch runs under one ChangeColor command created with
        /// a null person. IDs are gathered before the command is opened, so lookups do not run
        /// inside its scope.
        /// </summary>
        public void CheckPersonsColorCoding(IEnumerable<IPerson> persons)
        {
            var ids = persons.Where(x => _peopleManager.Get(x.ID) == null).Select(x => (long)x.ID).ToList();
            using (ColorCodingCommandCreator.Create<CommandColorCodingChangeColor>(null))
                foreach (var id in ids)
                {
                    _dbDynamicFilterManager.DeletePersonAllGroups(id);
                }
        }

        /// <summary>
        /// Rechecks the two persons only when at least one of the relevant group lookups is
        /// non-empty. For role "P" that means the attached person's Descenders groups or the
        /// target's Ancestors groups, and for "C" the attached person's Ancestors groups or the
        /// target's Descenders groups. Any other role leaves hasNoGroups false, so the check always
        /// runs. The check itself only removes memberships of persons missing from the people
        /// manager.
        /// </summary>
        public void CheckPersonsColorCodingForAttachedPerson(IPerson targetPerson, IPerson attachedPerson, string role)
        {
            bool hasNoGroups = false;
            if (role.Neuterize() == "P")
            {
                if (_dbDynamicFilterManager.GetGroupsForPerson((int)attachedPerson.ID, DynamicFilterType.Descenders).ToList().Count == 0)
                    hasNoGroups = _dbDynamicFilterManager.GetGroupsForPerson((int)targetPerson.ID, DynamicFilterType.Ancestors).ToList().Count == 0;
            }
            else if (role.Neuterize() == "C")
            {
                if (_dbDynamicFilterManager.GetGroupsForPerson((int)attachedPerson.ID, DynamicFilterType.Ancestors).ToList().Count == 0)
                    hasNoGroups = _dbDynamicFilterManager.GetGroupsForPerson((int)targetPerson.ID, DynamicFilterType.Descenders).ToList().Count == 0;
            }

            if (!hasNoGroups)
                CheckPersonsColorCoding(new[] { targetPerson, attachedPerson });
        }

        /// <summary>
        /// A null person is ignored. The four grandparent lines are rebuilt for every root whose
        /// four-color group, without descendants, involves the person, because the lines depend on
        /// who counts as father or mother.
        /// </summary>
        public void ChangeGender(IPerson person)
        {
            if (person == null)
                return;

            using (ColorCodingCommandCreator.Create<CommandColorCodingChangeAncestorsColors>(person))
            {
                // Passing false limits this to plain four-color ancestor groups; descendant
                // variants are not recomputed here.
                foreach (long rootId in _dbDynamicFilterManager.RootPersonsInFourColorGroup((int)person.ID, false))
                {
                    var root = _peopleManager.Get((int)rootId);
                    // Roots no longer present in the people manager are skipped rather than
                    // deleted.
                    if (root == null)
                        continue;
                    _dbDynamicFilterManager.UpdateFourColorGroup(rootId,
                            GetFatherFatherGroup(root),
                            GetFatherMotherGroup(root),
                            GetMotherFatherGroup(root),
                            GetMotherMotherGroup(root));
                }

                _isAnyColorGroup = null;
            }
        }

        /// <summary>
        /// This is the four-color counterpart of GetColorCodingAllAncestorsContext and uses the
        /// plural Clear and Change ancestor-colors commands. The !hadColors argument follows the
        /// same rule.
        /// </summary>
        private IColorCodingCommand GetColorCodingAncestorsContext(IPerson person, bool hadColors, bool hasColors)
        {
            if (!hasColors)
            {
                return ColorCodingCommandCreator.Create<CommandColorCodingClearAncestorsColors>(person, hadColors, true);
            }

            return ColorCodingCommandCreator.Create<CommandColorCodingChangeAncestorsColors>(person, !hadColors, true);
        }

        /// <summary>
        /// Uses the same state machine as ColorAllAncestors, but the two kinds are
        /// FourColorAncestors and FourColorAncestorsDescendants. Existence is judged by whether the
        /// color lists for each kind are non-empty. A null QuadColor deletes whichever kinds exist.
        /// If both kinds exist and colors are given, no branch applies.
        /// </summary>
        public void SetAllAncestorsFourColors(IPerson rootPerson, QuadColor? colors, bool includeDescendants)
        {
            var allFourColorAncestorsColors = _dbDynamicFilterManager.ColorsForFourColorGroup((int)rootPerson.ID, false).ToList();
            var allFourColorAncestorsDescendantsColors = _dbDynamicFilterManager.ColorsForFourColorGroup((int)rootPerson.ID, true).ToList();
            bool hasColors = colors != null;
            bool hadColors = allFourColorAncestorsColors.Any() || allFourColorAncestorsDescendantsColors.Any();
            using (GetColorCodingAncestorsContext(rootPerson, hadColors, hasColors))
            {
                if (hasColors)
                {
                    // The order of the array is father-father, father-mother, mother-father,
                    // mother-mother. Group creation receives the colors in this order.
                    var fourColors = new[] { colors.Value.FatherFather, colors.Value.FatherMother, colors.Value.MotherFather, colors.Value.MotherMother };

                    if (!allFourColorAncestorsColors.Any() && !allFourColorAncestorsDescendantsColors.Any())
                    {
                        if (includeDescendants)
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.FourColorAncestorsDescendants, fourColors);
                        else
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.FourColorAncestors, fourColors);
                    }
                    else if (allFourColorAncestorsColors.Any()
                             && !allFourColorAncestorsDescendantsColors.Any())
                    {
                        if (includeDescendants)
                        {
                            // Delete comes before create so the root switches kinds instead of
                            // holding both four-color groups.
                            _dbDynamicFilterManager.DeleteGroup((int)rootPerson.ID, DynamicFilterType.FourColorAncestors);
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.FourColorAncestorsDescendants, fourColors);
                        }
                        else
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.FourColorAncestors, fourColors);
                    }
                    else if (!allFourColorAncestorsColors.Any()
                             && allFourColorAncestorsDescendantsColors.Any())
                    {
                        if (includeDescendants)
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.FourColorAncestorsDescendants, fourColors);
                        else
                        {
                            _dbDynamicFilterManager.DeleteGroup((int)rootPerson.ID, DynamicFilterType.FourColorAncestorsDescendants);
                            _dbDynamicFilterManager.CreateColorGroupWoPersons((int)rootPerson.ID, DynamicFilterType.FourColorAncestors, fourColors);
                        }
                    }
                }
                else
                {
                    if (allFourColorAncestorsColors.Any())
                        _dbDynamicFilterManager.DeleteGroup((int)rootPerson.ID, DynamicFilterType.FourColorAncestors);
                    if (allFourColorAncestorsDescendantsColors.Any())
                        _dbDynamicFilterManager.DeleteGroup((int)rootPerson.ID, DynamicFilterType.FourColorAncestorsDescendants);
                }

                _isAnyColorGroup = null;
            }
        }

        /// <summary>
        /// Deletes by group ID without a color-coding command and without clearing the cached flag.
        /// </summary>
        public void DeleteGroup(long groupId)
        {
            _dbDynamicFilterManager.DeleteGroup(groupId);
        }

        /// <summary>
        /// Removes every group under one ClearAll command created with a null person, then clears
        /// the cached flag.
        /// </summary>
        public void ResetPersonsColor()
        {
            using (ColorCodingCommandCreator.Create<CommandColorCodingClearAll>(null))
            {
                _dbDynamicFilterManager.DeleteAllGroups();
                _isAnyColorGroup = null;
            }
        }

        /// <summary>
        /// countPersons is forwarded to the query. MapGroups then drops non-custom groups whose
        /// root person can no longer be found.
        /// </summary>
        public IEnumerable<IPersonGroupInfo> GetGroups(bool countPersons) => MapGroups(_dbDynamicFilterManager.GetAllGroups(countPersons));

        public IEnumerable<long> GetPersonsForGroup(long groupId) => _dbDynamicFilterManager.GetPersonsForGroup(groupId);

        /// <summary>
        /// The first call, or the first call after any change, queries ObjectsCount; later calls
        /// return the cached answer until something clears it.
        /// </summary>
        public bool IsAnyColorGroup()
        {
            if (_isAnyColorGroup == null)
            {
                _isAnyColorGroup = _dbDynamicFilterManager.ObjectsCount > 0;
            }

            return _isAnyColorGroup.Value;
        }

        /// <summary>
        /// IDs that are negative after narrowing to int return an empty list. Otherwise each
        /// distinct non-empty color of the person becomes one ColorGroupInfo, holding the groups of
        /// that color, which cost one extra query per color.
        /// </summary>
        public List<IColorGroupInfo> GetColorGroupsForPerson(IPerson person)
        {
            if ((int)person.ID < 0)
                return Enumerable.Empty<IColorGroupInfo>().ToList();

            return GetColorsForPerson((int)person.ID).Where(color => !color.IsEmpty)
                .Select(color => (IColorGroupInfo)new ColorGroupInfo(color, person, GetGroups((int)person.ID, color))).ToList();
        }

        /// <summary>
        /// Fetches all of the person's groups in one awaited query and buckets them by GroupColor.
        /// This yields one ColorGroupInfo per color without per-color queries.
        /// </summary>
        public async Task<List<IColorGroupInfo>> GetColorGroupsForPersonAsync(IPerson person, CancellationToken ct = default)
        {
            if ((int)person.ID < 0)
                return Enumerable.Empty<IColorGroupInfo>().ToList();

            return (await GetGroupsAsync((int)person.ID, ct)).GroupBy(pgi => pgi.GroupColor).Select(grouped => (IColorGroupInfo)new ColorGroupInfo(grouped.Key, person, grouped.ToList())).ToList();
        }

        /// <summary>
        /// Looks the person up and adds them directly to every existing group whose root relation
        /// includes them, as computed by GroupsForPerson.
        /// </summary>
        public void AddPersonToColorCodingDirect(long personId)
        {
            var person = _peopleManager.Get((int)personId);
            foreach (var groupInfo in GroupsForPerson(person))
            {
                _dbDynamicFilterManager.AddPersonToGroup(groupInfo);
            }
        }

        public long SaveCustomGroup(IEnumerable<long> persons, Color? color, string name)
        {
            return _dbDynamicFilterManager.CreateCustomGroup(persons, color, name);
        }

        private void UpdateCustomGroup(long groupId, IEnumerable<long> persons, Color? color, string name)
        {
            _dbDynamicFilterManager.UpdateCustomGroup(groupId, color, name, persons);
        }

        /// <summary>
        /// Returns only the person's groups that have the given color, mapped and materialized.
        /// </summary>
        private List<IPersonGroupInfo> GetGroups(long personId, Color color)
        {
            var groups = _dbDynamicFilterManager.GetGroups(personId, color).ToList();
            return MapGroups(groups).ToList();
        }

        /// <summary>
        /// Awaits the database query and then maps the results synchronously; groups whose root
        /// person is missing are dropped.
        /// </summary>
        private async Task<List<IPersonGroupInfo>> GetGroupsAsync(long personId, CancellationToken ct = default)
        {
            var groups = await _dbDynamicFilterManager.GetGroupsAsync(personId, ct);
            return MapGroups(groups).ToList();
        }

        /// <summary>
        /// Chooses ClearDescendantsColor when no color is given and ChangeDescendantsColor
        /// otherwise, for the person looked up by the ID narrowed to int.
        /// </summary>
        private IColorCodingCommand GetColorCodingDescendantsContext(long personId, bool hasColors)
        {
            var person = _dataManager.People.Get((int)personId);
            if (!hasColors)
            {
                return ColorCodingCommandCreator.Create<CommandColorCodingClearDescendantsColor>(person);
            }

            return ColorCodingCommandCreator.Create<CommandColorCodingChangeDescendantsColor>(person);
        }

        /// <summary>
        /// A Descenders group carries a single color: a value creates it, and null deletes the
        /// root's Descenders group.
        /// </summary>
        private void ApplyColorDescendants(long rootPersonId, Color? color)
        {
            bool hasColors = color.HasValue;
            using (GetColorCodingDescendantsContext(rootPersonId, hasColors))
            {
                if (hasColors)
                    _dbDynamicFilterManager.CreateColorGroupWoPersons(rootPersonId, DynamicFilterType.Descenders, new[] { color.Value });
                else
                {
                    _dbDynamicFilterManager.DeleteGroup(rootPersonId, DynamicFilterType.Descenders);
                }

                _isAnyColorGroup = null;
            }
        }

        /// <summary>
        /// Produces IDs lazily: the root, then the first-level ancestor, then the second-level
        /// ancestor followed by all of its ancestors. Null persons are skipped. GetAncestors is
        /// only called if enumeration reaches the second-level ancestor.
        /// </summary>
        private IEnumerable<long> GroupsForFourColor(IPerson rootPerson, IPerson firstLevelAncestor, IPerson secondLevelAncestor)
        {
            if (rootPerson != null)
            {
                yield return (int)rootPerson.ID;
            }

            if (firstLevelAncestor != null)
            {
                yield return (int)firstLevelAncestor.ID;
            }

            if (secondLevelAncestor != null)
            {
                yield return (int)secondLevelAncestor.ID;

                var secondLevelAncestorAncestors = _dataManager.GetAncestors(secondLevelAncestor);
                // ReSharper disable once LoopCanBePartlyConvertedToQuery
                foreach (var ancestor in secondLevelAncestorAncestors)
                {
                    yield return (int)ancestor.ID;
                }
            }
        }

        /// <summary>
        /// Ancestor IDs for the father-father line come from the FtmPersonManager database layer
        /// and are converted to long. If the people manager is some other type, an empty sequence
        /// is returned.
        /// </summary>
        private IEnumerable<long> GetFatherFatherGroup(IPerson rootPerson)
        {
            return (_peopleManager as FtmPersonManager)?.DbManager.GetFourColorsFFAscendants(rootPerson.ID).Select(Convert.ToInt64)
                   ?? Enumerable.Empty<long>();
        }

        /// <summary>
        /// The extra true argument selects the with-descendants variant used for
        /// FourColorAncestorsDescendants groups.
        /// </summary>
        private IEnumerable<long> GetFatherFatherWithDescendantsGroup(IPerson rootPerson)
        {
            return (_peopleManager as FtmPersonManager)?.DbManager.GetFourColorsFFAscendants(rootPerson.ID, true).Select(Convert.ToInt64)
                   ?? Enumerable.Empty<long>();
        }

        /// <summary>
        /// Father-mother line, with the same fallback to an empty sequence.
        /// </summary>
        private IEnumerable<long> GetFatherMotherGroup(IPerson rootPerson)
        {
            return (_peopleManager as FtmPersonManager)?.DbManager.GetFourColorsFMAscendants(rootPerson.ID).Select(Convert.ToInt64)
                   ?? Enumerable.Empty<long>();
        }

        /// <summary>
        /// Father-mother line including descendants.
        /// </summary>
        private IEnumerable<long> GetFatherMotherWithDescendantsGroup(IPerson rootPerson)
        {
            return (_peopleManager as FtmPersonManager)?.DbManager.GetFourColorsFMAscendants(rootPerson.ID, true).Select(Convert.ToInt64)
                   ?? Enumerable.Empty<long>();
        }

        /// <summary>
        /// Mother-father line, with the same fallback to an empty sequence.
        /// </summary>
        private IEnumerable<long> GetMotherFatherGroup(IPerson rootPerson)
        {
            return (_peopleManager as FtmPersonManager)?.DbManager.GetFourColorsMFAscendants(rootPerson.ID).Select(Convert.ToInt64)
                   ?? Enumerable.Empty<long>();
        }

        /// <summary>
        /// Mother-father line including descendants.
        /// </summary>
        private IEnumerable<long> GetMotherFatherWithDescendantsGroup(IPerson rootPerson)
        {
            return (_peopleManager as FtmPersonManager)?.DbManager.GetFourColorsMFAscendants(rootPerson.ID, true).Select(Convert.ToInt64)
                   ?? Enumerable.Empty<long>();
        }

        /// <summary>
        /// Mother-mother line, with the same fallback to an empty sequence.
        /// </summary>
        private IEnumerable<long> GetMotherMotherGroup(IPerson rootPerson)
        {
            return (_peopleManager as FtmPersonManager)?.DbManager.GetFourColorsMMAscendants(rootPerson.ID).Select(Convert.ToInt64)
                   ?? Enumerable.Empty<long>();
        }

        /// <summary>
        /// Mother-mother line including descendants.
        /// </summary>
        private IEnumerable<long> GetMotherMotherWithDescendantsGroup(IPerson rootPerson)
        {
            return (_peopleManager as FtmPersonManager)?.DbManager.GetFourColorsMMAscendants(rootPerson.ID, true).Select(Convert.ToInt64)
                   ?? Enumerable.Empty<long>();
        }

        /// <summary>
        /// Maps the role code "P", "C" or "E" to the matching group computation, materialized with
        /// ToList. Any other code, including a code that differs only in form because the role is
        /// not passed through Neuterize here, yields no groups.
        /// </summary>
        private IEnumerable<PersonAddToGroupInfo> GetChangedGroupsByRole(IPerson person, IPerson targetPerson, string role)
        {
            switch (role)
            {
                case "P":
                    return GetGroupsForParentRole(person, targetPerson).ToList();
                case "C":
                    return GetGroupsForChildRole(person, targetPerson).ToList();
                case "E":
                    return GetGroupsForSpouseRole(person, targetPerson).ToList();
            }

            return Enumerable.Empty<PersonAddToGroupInfo>();
        }

        /// <summary>
        /// Lists the groups that person should join when linked as a parent of targetPerson. These
        /// are the target's Ancestors groups, certain AncestorsDescendants groups and the target's
        /// four-color groups, each with the line it falls into.
        /// </summary>
        private IEnumerable<PersonAddToGroupInfo> GetGroupsForParentRole(IPerson person, IPerson targetPerson)
        {
            foreach (var ancestorGroup in _dbDynamicFilterManager
                .GetGroupsForPerson((int)targetPerson.ID, DynamicFilterType.Ancestors)
                .Select(ancestor => new PersonAddToGroupInfo(ancestor.GroupId, person.ID, GroupType.Ancestors)))
            {
                yield return ancestorGroup;
            }

            // The target's descendants are loaded at most once, and only if a non-root
            // AncestorsDescendants group needs the check.
            HashSet<long> targetsDescendants = null;
            foreach (var adGroup in _dbDynamicFilterManager.GetGroupsForPerson((int)targetPerson.ID, DynamicFilterType.AncestorsDescendants))
            {
                // When the target is the group's root, the new parent always joins. Otherwise the
                // parent joins only if the group's root is among the target's descendants.
                if ((int)targetPerson.ID == adGroup.RootPersonId)
                {
                    yield return new PersonAddToGroupInfo(adGroup.GroupId, person.ID, GroupType.AncestorsDescendants);
                }
                else
                {
                    if (targetsDescendants == null)
                    {
                        targetsDescendants = GetPersonDescendants(targetPerson);
                    }

                    if (targetsDescendants.Contains(adGroup.RootPersonId))
                    {
                        yield return new PersonAddToGroupInfo(adGroup.GroupId, person.ID, GroupType.AncestorsDescendants);
                    }
                }
            }

            foreach (var fColorGroup in _dbDynamicFilterManager.GetGroupsForPersonFourColors((int)targetPerson.ID))
            {
                var rootPerson = _peopleManager.Get((int)fColorGroup.RootPersonId);
                if (rootPerson != null)
                {
                    // The root and the target are compared as instances rather than by ID. If the
                    // target is the root, a male parent goes to the MF line and any other to the
                    // FF line.
                    if (ReferenceEquals(rootPerson, targetPerson))
                        yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, person.Sex == Sex.Male ? GroupType.MFAncestors : GroupType.FFAncestors);
                    else if (targetPerson.GetChildren().Find(c => ReferenceEquals(c.Person, rootPerson)) != null) // was set color from parent
                    {
                        // The group's root is a child of the target. A male target with a male
                        // parent maps to MM and with another parent to MF; a non-male target maps
                        // to FM or FF by the same test. In any other relation the group's own type
                        // is kept.
                        if (targetPerson.Sex == Sex.Male)
                            yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, person.Sex == Sex.Male ? GroupType.MMAncestors : GroupType.MFAncestors);
                        else
                            yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, person.Sex == Sex.Male ? GroupType.FMAncestors : GroupType.FFAncestors);
                    }
                    else
                        yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, fColorGroup.GroupType);
                }
            }
        }

        /// <summary>
        /// Requires the people manager to be an FtmPersonManager. Otherwise the null collection
        /// makes the HashSet constructor throw ArgumentNullException.
        /// </summary>
        private HashSet<long> GetPersonDescendants(IPerson targetPerson)
        {
            return new HashSet<long>((_peopleManager as FtmPersonManager)?.DbManager.GetAllDescendants(targetPerson.ID));
        }

        /// <summary>
        /// For a child link, person joins the target's Descenders and AncestorsDescendants groups
        /// with those types. Person also joins the target's four-color ancestors-descendants
        /// groups, keeping each group's own line type.
        /// </summary>
        private IEnumerable<PersonAddToGroupInfo> GetGroupsForChildRole(IPerson person, IPerson targetPerson)
        {
            foreach (var descenderGroup in _dbDynamicFilterManager
                .GetGroupsForPerson((int)targetPerson.ID, DynamicFilterType.Descenders)
                .Select(descendant => new PersonAddToGroupInfo(descendant.GroupId, person.ID, GroupType.Descenders)))
            {
                yield return descenderGroup;
            }

            foreach (var adGroup in _dbDynamicFilterManager
                .GetGroupsForPerson((int)targetPerson.ID, DynamicFilterType.AncestorsDescendants)
                .Select(adGroup => new PersonAddToGroupInfo(adGroup.GroupId, person.ID, GroupType.AncestorsDescendants)))
            {
                yield return adGroup;
            }

            foreach (var adGroup in _dbDynamicFilterManager
                .GetGroupsForPersonFourColorAncestorsDescendants((int)targetPerson.ID)
                .Select(adGroup => new PersonAddToGroupInfo(adGroup.GroupId, person.ID, adGroup.GroupType)))
            {
                yield return adGroup;
            }
        }

        /// <summary>
        /// For a spouse link, person joins the target's Ancestors groups unless the target is that
        /// group's root; persons are compared by reference. For four-color groups, the first
        /// matching relation between the root and the target chooses the line.
        /// </summary>
        private IEnumerable<PersonAddToGroupInfo> GetGroupsForSpouseRole(IPerson person, IPerson targetPerson)
        {
            foreach (var ancestorGroup in _dbDynamicFilterManager.GetGroupsForPerson((int)targetPerson.ID, DynamicFilterType.Ancestors))
            {
                var rootPerson = _peopleManager.Get((int)ancestorGroup.RootPersonId);
                if (rootPerson != null && rootPerson != targetPerson)
                    yield return new PersonAddToGroupInfo(ancestorGroup.GroupId, person.ID, GroupType.Ancestors);
            }

            foreach (var fColorGroup in _dbDynamicFilterManager.GetGroupsForPersonFourColors((int)targetPerson.ID))
            {
                var rootPerson = _peopleManager.Get((int)fColorGroup.RootPersonId);
                if (rootPerson != null)
                {
                    // For example, if the target is the root's father or maternal grandmother, the
                    // spouse lands in the MF line. If the target is the root's mother or paternal
                    // grandmother, the spouse lands in the FF line.
                    if (rootPerson.Father == targetPerson || rootPerson.Mother?.Mother == targetPerson)
                        yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, GroupType.MFAncestors);
                    else if (rootPerson.Mother == targetPerson || rootPerson.Father?.Mother == targetPerson)
                        yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, GroupType.FFAncestors);
                    else if (rootPerson.Father?.Father == targetPerson)
                        yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, GroupType.FMAncestors);
                    else if (rootPerson.Mother?.Father == targetPerson)
                        yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, GroupType.MMAncestors);
                    else if (rootPerson != targetPerson)
                        yield return new PersonAddToGroupInfo(fColorGroup.GroupId, person.ID, fColorGroup.GroupType);
                }
            }
        }

        /// <summary>
        /// Each Descenders group's persons are replaced with all of the root's descendants plus the
        /// root. If the root no longer exists, the group is deleted instead.
        /// </summary>
        private void UpdateDescendantsGroups(IEnumerable<PersonGroupBaseInfo> allDescendants)
        {
            foreach (var descendantGroup in allDescendants)
            {
                var rootPerson = _peopleManager.Get((int)descendantGroup.RootPersonId);
                if (rootPerson != null)
                {
                    // An empty list stands in when the people manager is not an FtmPersonManager,
                    // so the group then holds only the root.
                    var descendantIds = (_peopleManager as FtmPersonManager)?.DbManager.GetAllDescendants(rootPerson.ID) ?? new List<long>();
                    descendantIds.Add((int)rootPerson.ID);
                    _dbDynamicFilterManager.SetPersons(descendantGroup.GroupId, descendantIds);
                }
                else
                {
                    _dbDynamicFilterManager.DeleteGroup(descendantGroup.GroupId);
                }
            }
        }

        /// <summary>
        /// Each Ancestors group is reset to the root followed by all its ancestors; groups whose
        /// root is missing are deleted. IDs pass through int before widening to long, matching the
        /// int-based lookups used elsewhere.
        /// </summary>
        private void UpdateAncestorsGroups(IEnumerable<PersonGroupBaseInfo> allAncestors)
        {
            // update person
            foreach (var ancestorGroup in allAncestors)
            {
                var rootPerson = _peopleManager.Get((int)ancestorGroup.RootPersonId);
                if (rootPerson != null)
                {
                    var ancestorIds = new List<long> { (int)rootPerson.ID };
                    ancestorIds.AddRange(_dataManager.GetAncestors(rootPerson).Select(currentPerson => (long)(int)currentPerson.ID));
                    _dbDynamicFilterManager.SetPersons(ancestorGroup.GroupId, ancestorIds);
                }
                else
                {
                    _dbDynamicFilterManager.DeleteGroup(ancestorGroup.GroupId);
                }
            }
        }

        /// <summary>
        /// This follows the same rule as the ancestor rebuild, but uses the data manager's combined
        /// ancestors-and-descendants walk.
        /// </summary>
        private void UpdateAncestorsDescendantsGroups(IEnumerable<PersonGroupBaseInfo> allAncestorsDescendants)
        {
            // update person
            foreach (var adGroup in allAncestorsDescendants)
            {
                var rootPerson = _peopleManager.Get((int)adGroup.RootPersonId);
                if (rootPerson != null)
                {
                    var adIds = new List<long> { (int)rootPerson.ID };
                    adIds.AddRange(_dataManager.GetAncestorsDescendants(rootPerson).Select(currentPerson => (long)(int)currentPerson.ID));
                    _dbDynamicFilterManager.SetPersons(adGroup.GroupId, adIds);
                }
                else
                {
                    _dbDynamicFilterManager.DeleteGroup(adGroup.GroupId);
                }
            }
        }

        /// <summary>
        /// Recomputes all four lines of each four-color group under a ChangeAncestorsColors command
        /// scoped to that root. Groups with a missing root are deleted. The cached flag is cleared
        /// after every group.
        /// </summary>
        private void UpdateFourColorGroups(IEnumerable<PersonGroupBaseInfo> allFourColorAncestors)
        {
            // update person
            foreach (var ancestorGroup in allFourColorAncestors)
            {
                var rootPerson = _peopleManager.Get((int)ancestorGroup.RootPersonId);
                if (rootPerson != null)
                {
                    using (ColorCodingCommandCreator.Create<CommandColorCodingChangeAncestorsColors>(rootPerson))
                    {
                        _dbDynamicFilterManager.UpdateFourColorGroup(ancestorGroup.RootPersonId,
                            GetFatherFatherGroup(rootPerson),
                            GetFatherMotherGroup(rootPerson),
                            GetMotherFatherGroup(rootPerson),
                            GetMotherMotherGroup(rootPerson));
                    }
                }
                else
                {
                    _dbDynamicFilterManager.DeleteGroup(ancestorGroup.GroupId);
                }

                _isAnyColorGroup = null;
            }
        }

        /// <summary>
        /// This matches the four-color rebuild above but uses the with-descendants line queries,
        /// for FourColorAncestorsDescendants groups.
        /// </summary>
        private void UpdateAncestorsDescendantsFourColorGroups(IEnumerable<PersonGroupBaseInfo> allFourColorAncestorsDescendants)
        {
            // update person
            foreach (var fourColorGroup in allFourColorAncestorsDescendants)
            {
                var rootPerson = _peopleManager.Get((int)fourColorGroup.RootPersonId);
                if (rootPerson != null)
                {
                    using (ColorCodingCommandCreator.Create<CommandColorCodingChangeAncestorsColors>(rootPerson))
                    {
                        _dbDynamicFilterManager.UpdateFourColorGroup(fourColorGroup.RootPersonId,
                            GetFatherFatherWithDescendantsGroup(rootPerson),
                            GetFatherMotherWithDescendantsGroup(rootPerson),
                            GetMotherFatherWithDescendantsGroup(rootPerson),
                            GetMotherMotherWithDescendantsGroup(rootPerson));
                    }
                }
                else
                {
                    _dbDynamicFilterManager.DeleteGroup(fourColorGroup.GroupId);
                }

                _isAnyColorGroup = null;
            }
        }

        /// <summary>
        /// Custom groups map without a root person. Every other type needs its root to exist, and
        /// groups whose root is gone are dropped instead of being returned with a null root.
        /// </summary>
        private IEnumerable<IPersonGroupInfo> MapGroups(IEnumerable<PersonGroup> personGroups)
        {
            return personGroups.Select(personGroup => personGroup.Type == DynamicFilterType.Custom
                                                          ? new PersonGroupInfo(personGroup)
                                                          : MakePersonGroupInfo(personGroup)).Where(pgi => pgi != null);
        }

        private PersonGroupInfo MakePersonGroupInfo(PersonGroup personGroup)
        {
            // Returns null when the root person cannot be found; MapGroups filters that out.
            var person = _peopleManager.Get((int)personGroup.RootPersonID);
            return person != null ? new PersonGroupInfo(personGroup, person) : null;
        }

        private IEnumerable<PersonGroup> GetAllGroups()
        {
            // Person counts are not needed for membership checks, so false is passed.
            return _dbDynamicFilterManager.GetAllGroups(false);
        }

        /// <summary>
        /// Checks every stored group and recomputes from its root whether person belongs to it,
        /// yielding at most one entry per group. Every group triggers a fresh relation walk from
        /// its root, so the cost grows with the number of groups. Groups whose root is missing, and
        /// custom groups, produce nothing.
        /// </summary>
        private IEnumerable<PersonAddToGroupInfo> GroupsForPerson(IPerson person)
        {
            foreach (var group in GetAllGroups())
            {
                var rootPerson = _peopleManager.Get((int)@group.RootPersonID);
                if (rootPerson == null)
                    continue;
                switch (@group.Type)
                {
                    case DynamicFilterType.Ancestors:
                        // Inside the switch, continue moves the outer foreach on to the next
                        // group.
                        if (!_dataManager.GetAncestors(rootPerson).Contains(person))
                            continue;
                        yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.Ancestors);
                        break;
                    case DynamicFilterType.Descenders:
                        if (!_dataManager.GetDescendants(rootPerson).Contains(person))
                            continue;
                        yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.Descenders);
                        break;
                    case DynamicFilterType.AncestorsDescendants:
                        if (!_dataManager.GetAncestorsDescendants(rootPerson).Contains(person))
                            continue;
                        yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.AncestorsDescendants);
                        break;
                    // The lines are tested in order FF, FM, MF, MM, and the first line that
                    // contains the person decides the group type.
                    case DynamicFilterType.FourColorAncestors:
                        if (GetFatherFatherGroup(rootPerson).Contains((int)person.ID))
                        {
                            yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.FFAncestors);
                        }
                        else if (GetFatherMotherGroup(rootPerson).Contains((int)person.ID))
                        {
                            yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.FMAncestors);
                        }
                        else if (GetMotherFatherGroup(rootPerson).Contains((int)person.ID))
                        {
                            yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.MFAncestors);
                        }
                        else if (GetMotherMotherGroup(rootPerson).Contains((int)person.ID))
                        {
                            yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.MMAncestors);
                        }
                        break;
                    // This is the same first-match order, using the with-descendants line queries.
                    case DynamicFilterType.FourColorAncestorsDescendants:
                        if (GetFatherFatherWithDescendantsGroup(rootPerson).Contains((int)person.ID))
                        {
                            yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.FFAncestors);
                        }
                        else if (GetFatherMotherWithDescendantsGroup(rootPerson).Contains((int)person.ID))
                        {
                            yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.FMAncestors);
                        }
                        else if (GetMotherFatherWithDescendantsGroup(rootPerson).Contains((int)person.ID))
                        {
                            yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.MFAncestors);
                        }
                        else if (GetMotherMotherWithDescendantsGroup(rootPerson).Contains((int)person.ID))
                        {
                            yield return new PersonAddToGroupInfo(group.GroupID, person.ID, GroupType.MMAncestors);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Any save may have added or removed groups, so the cached flag is cleared.
        /// </summary>
        private void OnDbDynamicFilterManager_Saved(object sender, DataEventArgs e)
        {
            _isAnyColorGroup = null;
        }
        /// <summary>
        /// Queues the group, narrowed to int, for a filter update on the database manager.
        /// </summary>
        public void UpdateGroup(long groupId)
        {
            _dbDynamicFilterManager?.AddFilterToUpdate((int)groupId);
        }

        /// <summary>
        /// Pauses filter updates on the database manager; ResumeUpdate restarts them.
        /// </summary>
        public void PauseUpdate()
        {
            _dbDynamicFilterManager?.PauseFiltersUpdate();
        }

        /// <summary>
        /// Restarts the filter updates that PauseUpdate stopped.
        /// </summary>
        public void ResumeUpdate()
        {
            _dbDynamicFilterManager?.ResumeFiltersUpdate();
        }
    }
}
