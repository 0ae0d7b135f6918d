using TaldaTor.Shared.Interfaces;

namespace FTM.Shared.AlbumWalk.Interfaces
{
    /// <summary>Collects spot edits of one tap file and turns them into undoable steps.</summary>
    public interface IAlbumWalkSpotChangeAggregator
    {
        void RegisterCenterChange(string spotId, string oldCenter, string newCenter);
        void RegisterRadiusChange(string spotId, double oldRadius, double newRadius);
        void RegisterLinkedPersonChange(string spotId, IPerson oldPerson, IPerson newPerson);
    }
}
