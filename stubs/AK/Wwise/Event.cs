// Stand-in for Wwise's AK.Wwise.Event: a reference to a sound event, by name; plain.
namespace AK.Wwise
{
    public class Event
    {
        public string Name { get; }
    }
}
