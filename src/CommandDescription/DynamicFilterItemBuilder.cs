/*
 * Builds history descriptions for dynamic filter items: a title node naming the owning filter, and
 * a description node built from the item's serialized JSON. The add and delete paths first look up
 * the parent filter. If it exists and its RootPersonID is zero, they use the owner title with a
 * TNode keyed "CLFIA" or "CLFIR"; otherwise they defer to the base builder. The public description
 * method parses the item's JSON, switches on its Type field, and hands the wording to
 * FilterItemTitleGenerator, supplying lookups for person titles and fact type names.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Data.NextDB.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Data.CommandDescription
{
    internal class DynamicFilterItemBuilder : BaseBuilder<IDbDynamicFilterItem>, IFtmHistoryCommandDescBuilder
    {
        /// <summary>
        /// An identity factory, so the generator's parts come back as plain strings that can be
        /// joined into one line.
        /// </summary>
        private static readonly Func<string, string> StringResultFactory = s => s;

        public DynamicFilterItemBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbDynamicFilterItem filterItem, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            var filter = this.NextDB.DbDynamicFilterManager.Get(filterItem.FilterID);
            // Only filters with RootPersonID zero get the owner-based title; a missing filter or
            // one with a nonzero root person falls through to the base description.
            if (filter != null && filter.RootPersonID == 0)
            {
                titleNode = this.CreateOwnerNode(filter);
                descNode = new TNode(
                    "CLFIA",
                    this.CreateDynamicFilterItemDescriptionNode(filterItem));
            }
            else
            {
                base.GetDescriptionForAddInternal(filterItem, data, out titleNode, out descNode);
            }
        }

        protected override void GetDescriptionForDeleteInternal(IDbDynamicFilterItem filterItem, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            // A null title means the filter is missing or has a root person, and it is the signal
            // to use the base description instead.
            titleNode = this.CheckFilterItemAndCreateTitle(filterItem);

            if (titleNode != null)
            {
                descNode = new TNode(
                    "CLFIR", 
                    this.CreateDynamicFilterItemDescriptionNode(filterItem));
            }
            else
            {
                base.GetDescriptionForDeleteInternal(filterItem, data, out titleNode, out descNode);
            }
        }

        /// <summary>
        /// Applies the same condition as the add path and returns the owner title node, or null
        /// when that condition fails.
        /// </summary>
        private BaseNode CheckFilterItemAndCreateTitle(IDbDynamicFilterItem filterItem)
        {
            var filter = this.NextDB.DbDynamicFilterManager.Get(filterItem.FilterID);
            if (filter == null || filter.RootPersonID != 0)
                return null;

            return this.CreateOwnerNode(filter);
        }

        private UNode CreateDynamicFilterItemDescriptionNode(IDbDynamicFilterItem filterItem)
        {
            // Drops null and empty parts and joins the rest with single spaces, so "Include", "",
            // "Smith" becomes "Include Smith". A null result for an unknown type becomes an empty
            // sequence and so an empty string.
            return new UNode(
                string.Join(
                    " ",
                    this.CreateDynamicFilterItemDescription(filterItem, DynamicFilterItemBuilder.StringResultFactory)
                        ?.Where(part => !string.IsNullOrEmpty(part)) ?? Enumerable.Empty<string>()) ??
                string.Empty);
        }

        public IEnumerable<string> CreateDynamicFilterItemDescription(IDbDynamicFilterItem filterItem, Func<string, string> resultFactory)
        {
            // These lookups run only when a generator calls them; the include-style and ancestor
            // or descendant generators take person titles, and the all and vital filter generators
            // take fact type names.
            Func<int, string> titleFactory = personId => this.GetTitle(this.NextDB.DbPersonManager.Get(personId));
            Func<int, string> factTypeNameFactory = factTypeId => this.NextDB.DbFactTypeManager.Get(factTypeId).Name;
            var serializedFilter = JObject.Parse(filterItem.FilterItemJson);
            // Any IncludeFilter above zero means include; zero or a negative value means exclude.
            // The ancestors and descendants generators don't receive this flag.
            var include = filterItem.IncludeFilter > 0;
            // The Type field of the parsed JSON picks the generator; JObject.Parse throws on
            // malformed JSON.
            switch (serializedFilter["Type"].ToObject<FilterType>())
            {
                case FilterType.Include:
                    return FilterItemTitleGenerator.GenerateInclude(titleFactory, serializedFilter, include, resultFactory);

                case FilterType.IncludeAll:
                    return FilterItemTitleGenerator.GenerateIncludeAll(include, resultFactory);

                case FilterType.Ancestors:
                    return FilterItemTitleGenerator.GenerateAncestors(titleFactory, serializedFilter, resultFactory);

                case FilterType.Descendants:
                    return FilterItemTitleGenerator.GenerateDescendants(titleFactory, serializedFilter, resultFactory);

                case FilterType.AllFilter:
                    return FilterItemTitleGenerator.GenerateAllFilter(factTypeNameFactory, serializedFilter, include, resultFactory);

                case FilterType.VitalFilter:
                    return FilterItemTitleGenerator.GenerateVitalFilter(factTypeNameFactory, serializedFilter, include, resultFactory);

                // All of these types share one generator that reads only the JSON and the include
                // flag, with no database lookups.
                case FilterType.RootBranchFilter:
                case FilterType.YDnaTypeFilter:
                case FilterType.MtDnaTypeFilter:
                case FilterType.LocationFilter:
                case FilterType.ReligionFilter:
                case FilterType.OccupationFilter:
                case FilterType.EducationFilter:
                case FilterType.LanguageFilter:
                case FilterType.NationalityFilter:
                case FilterType.ImmigrationFilter:
                case FilterType.MilitaryFilter:
                case FilterType.PropertyFilter:
                case FilterType.CauseOfDeathFilter:
                case FilterType.CustomTypeFilter:
                case FilterType.UserDateFilter:
                case FilterType.ChapterFilter:
                    return FilterItemTitleGenerator.GenerateOtherFilter(serializedFilter, include, resultFactory);

                // Types not listed here return null, which the description node turns into an
                // empty string.
                default:
                    return null;
            }
        }
    }
}
