/*
 * Checks the data version through a bool promise and issues a request.
 */
using RSG;
using UnityEngine;
using UnityEngine.Networking;

namespace FullMetalMonsters.Meta.Services
{
    public interface IDataUpdaterService
    {
        IPromise<bool> CheckVersion();
        IPromise Request();
    }
}
