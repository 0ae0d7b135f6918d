using System.Diagnostics;

namespace FTM.Shared.Utils
{
    /// <summary>Writes usage events (an id and the action's name) to the "FTM.Instrumentation" trace source.</summary>
    public static class InstrumentationTracer
    {
        private static readonly TraceSource Source = new TraceSource("FTM.Instrumentation", SourceLevels.All);

        public static void TraceEvent(TraceEventType eventType, int id, string message, object data = null)
        {
            if (data == null)
            {
                Source.TraceEvent(eventType, id, message);
            }
            else
            {
                Source.TraceEvent(eventType, id, "{0}: {1}", message, data);
            }
        }
    }
}
