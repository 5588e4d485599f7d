/*
 * Base view contract that exposes the root Transform of a view.
 */
using UnityEngine;

namespace FullMetalMonsters.Core
{

    public interface IView
    {
        Transform Root { get; }
    }
}
