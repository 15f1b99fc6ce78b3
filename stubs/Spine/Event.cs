// Stand-in for the Spine runtime (Spine.Event, EventData, AtlasPage): an event keyed by its data's name; an
// atlas page (no atlas is read here).
namespace Spine
{
    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
        }

        public EventData Data { get; private set; }
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class AtlasPage
    {
    }
}
