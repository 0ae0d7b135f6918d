/*
 * Carries one RelationshipData value to handlers of relationship events.
 */
using System;
using TaldaTor.Shared;

namespace FTM.Data
{
  public class RelationshipEventArgs : EventArgs
  {
    RelationshipData _rData;

    public RelationshipEventArgs(RelationshipData rData)
    {
      _rData = rData;
    }

    public RelationshipData Data => _rData;
  }
}
