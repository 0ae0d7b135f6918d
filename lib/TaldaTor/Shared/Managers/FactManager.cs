using System;
using System.Collections.Generic;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// The facts of an owner (a person, a relationship, or the whole tree). The owner supplies the
    /// operations as delegates (<see cref="DelegateCreate"/>, ...), which a derived manager sets
    /// through the _Create ... _GetCount properties.
    /// </summary>
    public class FactManager : ManagerBase<FactID, IFact, FactData>
    {
        protected FactManager()
        {
        }

        protected DelegateCreate _Create { get; set; }
        protected DelegateDelete _Delete { get; set; }
        protected DelegateList _List { get; set; }
        protected DelegateGet _Get { get; set; }
        protected DelegateAttach _Attach { get; set; }
        protected DelegateDetach _Detach { get; set; }
        protected DelegateGetPreferred _GetPreferred { get; set; }
        protected DelegateSetPreferred _SetPreferred { get; set; }
        protected Func<int> _GetCount { get; set; }

        public override int Count => _GetCount != null ? _GetCount() : base.Count;

        public IFact Create(FactData data) => Call(_Create, nameof(Create))(data);

        public FactData Delete(IFact item) => Call(_Delete, nameof(Delete))(item);

        public override IFact Get(FactID id) => Call(_Get, nameof(Get))(id);

        public override IList<IFact> GetAll() => Call(_List, nameof(GetAll))() ?? new List<IFact>();

        public override IFact Attach(IFact item) => Call(_Attach, nameof(Attach))(item);

        public override IFact Detach(IFact item) => Call(_Detach, nameof(Detach))(item);

        /// <summary>The owner's preferred fact of a type, or null.</summary>
        public IFact GetPreferred(FactTypeID factTypeID) => Call(_GetPreferred, nameof(GetPreferred))(factTypeID);

        /// <summary>Makes the fact the owner's preferred one of its type.</summary>
        public bool SetPreferred(FactTypeID factTypeID, IFact fact) => Call(_SetPreferred, nameof(SetPreferred))(factTypeID, fact);

        /// <summary>The preferred facts (one per type at most).</summary>
        public virtual IList<IFact> GetPreferred() => GetAll().Where(f => f != null && f.IsPreferred).ToList();

        /// <summary>The facts of a type.</summary>
        public virtual IList<IFact> FindAll(FactTypeID factTypeID) => FindAll(f => f.Type != null && f.Type.ID == factTypeID);

        /// <summary>The distinct non-empty descriptions (texts) of the facts.</summary>
        public virtual IList<string> GetDescriptions() =>
            GetAll().Where(f => f != null && !string.IsNullOrEmpty(f.Text)).Select(f => f.Text).Distinct().ToList();

        static T Call<T>(T operation, string name) where T : class
        {
            if (operation == null)
                throw new NotSupportedException("This fact manager has no " + name + " operation.");
            return operation;
        }
    }
}
