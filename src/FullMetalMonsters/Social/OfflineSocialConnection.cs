/*
 * ISocialConnection used without a social backend. It always reports not connected with an empty
 * username. Connect and SignOut both return promises already rejected with
 * NotImplementedException, so callers go straight to their rejection handlers.
 */
using System;
using FullMetalMonsters.Meta.Shared;
using RSG;
using Zenject;

namespace FullMetalMonsters.Social
{
    internal class OfflineSocialConnection : ISocialConnection
    {
        public bool IsConnected
        {
            get { return false; }
        }

        public string Username
        {
            get { return string.Empty; }
        }

        public IPromise Connect(ISocialService socialService)
        {
            return Promise.Rejected(new NotImplementedException());
        }

        public IPromise SignOut(ISocialService socialService)
        {
            return Promise.Rejected(new NotImplementedException());
        }
    }
}
