// Stand-in for the Spine runtime (Spine.Event, EventData, AtlasPage): an event keyed by its data's name (none
// is raised here); an atlas page (no atlas is read here).
namespace Spine
{
    public class Event
    {
        public EventData Data { get; private set; }
    }

    public class EventData
    {
        public string Name { get; private set; }
    }

    public class AtlasPage
    {
    }
}
