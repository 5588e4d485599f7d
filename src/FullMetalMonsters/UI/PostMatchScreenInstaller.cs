/*
 * Zenject installer for the post-match screen. It binds the scene's serialized MatchResultVM as
 * the single IMatchResultViewModel and registers PostMatchScreenService as a singleton.
 */
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using FullMetalMonsters.Meta.View;
using Zenject;
using FullMetalMonsters.Meta.Services;
using UnityEngine;

namespace FullMetalMonsters.UI
{
    public class PostMatchScreenInstaller : MonoInstaller
    {
        [SerializeField] private MatchResultVM _matchResult;
        
        public override void InstallBindings()
        {
            Container.Bind<IMatchResultViewModel>().FromInstance(_matchResult).AsSingle();
            // NonLazy builds the service at container start instead of on first request.
            Container.Bind<PostMatchScreenService>().ToSelf().AsSingle().NonLazy();
        }
    }
}
