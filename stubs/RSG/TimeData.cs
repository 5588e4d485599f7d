// Stand-in for RSG's TimeData (C-Sharp-Promise): what a PromiseTimer predicate is given, working.
namespace RSG
{
    public struct TimeData
    {
        public float elapsedTime;
    }
}
