using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The tags (categories, bookmarks) of an owner: tags of the tree that are attached to it.</summary>
    public abstract class TagManager : Manager2<TagID, ITag, Tag>
    {
        protected TagManager(MyCache<ITag> cache) : base(cache)
        {
        }

        /// <summary>Tags are made in the tree's tag list and then attached; an owner's list makes none.</summary>
        protected override ITag InnerCreate(Tag data)
        {
            throw new NotSupportedException("A tag is created in the tree's tag list and then attached.");
        }
    }
}
