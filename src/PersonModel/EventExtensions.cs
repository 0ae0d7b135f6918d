using Ancestry.PersonModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Data.PersonModel {
  public static class EventExtensions {
    /// <summary>
    /// Gets a single "preferred" event
    /// </summary>
    /// <param name="events"></param>
    /// <returns></returns>
    public static List<Event> GetPreferred(this List<Event> events) {
      // Grouping is by type, title and target together, so two events of one type that point at
      // different targets each keep an entry.
      var eventGroups = from e in events group e by new { Type = e.Type, Title = e.Title, TargetGid = e.TargetGid };
      List<Event> evts = new List<Event>();
      foreach (var eg in eventGroups) {
        // The lowest Priority value wins. Events with no priority are picked only when none in the
        // group has one, and then the first in list order is used.
        var evt = eg.Where(e => e.Priority.HasValue).OrderBy(e => e.Priority).FirstOrDefault() ?? eg.FirstOrDefault();
        evts.Add(evt);
      }
      return evts;
    }

    /// <summary>
    /// Gets a single "preferred" event of the specified type. If multiple events of indentical type exist, the event with the higher priority is returned.
    /// </summary>
    /// <param name="events"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static Event GetPreferred(this List<Event> events, EventType type, string title = null) {
      var evts = events.Where(e => e.Type == type && e.Title == title);
      // Title must match exactly, and the default null matches only untitled events. Returns null
      // when nothing matches.
      return evts.Where(e => e.Priority != null).OrderBy(e => e.Priority).FirstOrDefault() ?? evts.FirstOrDefault();
    }
  }
}
