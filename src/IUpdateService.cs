/// <summary>
/// Keeps items in update queues; UpdateService is the implementation.
/// </summary>
public interface IUpdateService
{
    void AddToUpdateQueue(IUpdatable up);
    void RemoveFromUpdateQueue(IUpdatable up);
}
