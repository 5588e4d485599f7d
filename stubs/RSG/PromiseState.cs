// Stand-in for RSG's PromiseState (C-Sharp-Promise): the state of a promise, working.
namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }
}
