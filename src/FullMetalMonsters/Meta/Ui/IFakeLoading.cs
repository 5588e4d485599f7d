/*
 * Load takes a number of seconds and returns a promise.
 */
using RSG;

namespace FullMetalMonsters.Meta.Ui
{
    public interface IFakeLoading
    {
        IPromise Load(float seconds);
    }
}
