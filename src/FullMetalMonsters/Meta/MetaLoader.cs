/*
 * Runs the startup load of the meta (hangar) part of the game as a chain of RSG promises,
 * resolving every service from an injected Zenject container at the step that needs it. Start runs
 * LoadHangar and then saves settings, and on any failure shows an error popup and restarts itself.
 * LoadHangar walks through startup checks (configs, terms of use, version), hangar and gameplay
 * configs, IFacebookService init, profile and social login, tutorial, scene loading, hangar UI
 * activation and extra init, scaling each stage's progress into one loading bar. Every stage
 * records an analytics state through TrackState, and a private exception type stops the chain
 * early while still counting as success.
 */
using System;
using System.Collections;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Facebook;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Popups;
using FullMetalMonsters.Quality;
using FullMetalMonsters.Sounds;
using FullMetalMonsters.Social;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using PostGameScreen = FullMetalMonsters.Meta.Ui.PostGameScreen;

namespace FullMetalMonsters.Meta
{
    /// <summary>
    /// A MonoBehaviour whose Unity Start call begins the whole load, so it must live in a scene
    /// whose objects Zenject injects before Start runs.
    /// </summary>
    public class MetaLoader : MonoBehaviour
    {
        /// <summary>
        /// Passed with _rootTransform to LoadingViewModel.GetVm to obtain the loading view that
        /// LoadHangar shows and later destroys.
        /// </summary>
        [SerializeField] 
        private GameObject _loadingResource;
        
        [SerializeField] 
        private Transform _rootTransform;
        
        /// <summary>
        /// Services are resolved lazily inside each step, so a missing binding only surfaces, as a
        /// rejection, when its step is reached.
        /// </summary>
        [Inject] 
        private DiContainer _container;
        
        /// <summary>
        /// Also called again from the error popup handler below, so each retry builds a new loading
        /// view model and reruns every step from the beginning.
        /// </summary>
        public void Start()
        {
            Debug.Log($"[LoadingTime] Meta loader started:{Time.realtimeSinceStartup}");
            var loadingVm = LoadingViewModel.GetVm(_loadingResource, _rootTransform);
            var analytics = _container.Resolve<AnalyticsDataProvider>();
            // Keeps the device screen awake during loading; nothing in this class sets the timeout
            // back.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            
            // Starting from a resolved promise means an exception thrown synchronously in any step
            // becomes a rejection and reaches the Done error handler instead of escaping Start.
            Promise.Resolved()
                .Then(() => LoadHangar(_container, loadingVm, analytics))
                .Then(() => _container.Resolve<ISettingsStorage>().Save())
                .Then(() => TrackState(analytics, "Meta_SaveSettings"))
                .Done(() =>
                    {
                        TrackState(analytics, "Meta_Start_SUCCESS");
                    }, 
                    exception =>
                    {
                        TrackState(analytics, "Meta_Start_FAILED");
                        Debug.LogException(exception);
                        // After the user presses a popup button, Start runs again, so failures can
                        // repeat the retry loop for as long as the user keeps confirming.
                        _container.Resolve<IGeneralPopupService>()
                            .ShowUnknownErrorPopup().Then(button => Start()).Done();
                    });
        }

        /// <summary>
        /// Builds guiSequence as the overall result and feeds it to loading.Look. Progress is split
        /// as configs 0–0.2, profile 0.2–0.4, tutorial 0.4–0.5, scenes 0.5–0.98 and hangar init
        /// 0.98–1; for example, LoadScenes reporting 0.5 becomes 0.5 + 0.48 × 0.5 = 0.74.
        /// </summary>
        private IPromise LoadHangar(DiContainer container, LoadingViewModel loadingVm, AnalyticsDataProvider analytics)
        {
            // The returned handle is disposed once the hangar UI is active, before its game object
            // is destroyed.
            var loading = loadingVm.Show();
            // A separate promise lets the inner chain report rescaled progress and turn a
            // BreakePromiseException into success rather than failure.
            var guiSequence = new Promise();

            Promise.Resolved()
                .Then(() => TrackState(analytics, "Meta_LoadHangar_Start"))
                .Then(() => CheckOnStart(container, analytics))
                .Then(() => TrackState(analytics, "Meta_LoadHangar_CheckOnStart_SUCCEESS"))
                .Then(() => LoadConfigHangar(container, analytics))
                .Then(() => LoadConfigGameplay(container, analytics))
                .Progress(p => guiSequence.ReportProgress(0.2f * p))
                .Then(() => TrackState(analytics, "Meta_LoadHangar_HangarConfig_SUCCEESS"))
                .Then(() => container.Resolve<IFacebookService>().Init())
                .Then(() => TrackState(analytics, "Meta_LoadHangar_Facebook_SUCCEESS"))
                .Then(() => LoadProfile(container, analytics))
                .Progress(p => guiSequence.ReportProgress(0.2f + 0.2f * p))
                .Then(() => TrackState(analytics, "Meta_LoadHangar_LoadProfile_SUCCEESS"))
                .Then(() =>
                {
                    var tutorial = container.Resolve<TutorialService>();
                    // When the tutorial is running, the rejection skips every later step (scene
                    // loading, hangar init, disposing the loading view, extra init) and the final
                    // handler resolves guiSequence.
                    return tutorial.StartService()
                        .Then(() =>
                        {
                            TrackState(analytics, tutorial.IsRunning ? "Meta_LoadHangar_Tutorial_STARTED" : "Meta_LoadHangar_Tutorial_SKIP");
                            return tutorial.IsRunning ? Promise.Rejected(new BreakePromiseException()) : Promise.Resolved();
                        });
                })
                .Progress(p => guiSequence.ReportProgress(0.4f + 0.1f * p))
                .Then(() => TrackState(analytics, "Meta_LoadHangar_Tutorial_SUCCEESS"))
                .Then(() => LoadScenes(container, analytics))
                .Progress(p => guiSequence.ReportProgress(0.5f + 0.48f * p))
                .Then(() => TrackState(analytics, "Meta_LoadHangar_LoadScenes_SUCCEESS"))
                .Then(() => InitHangar(container, analytics))
                .Progress(p => guiSequence.ReportProgress(0.98f + 0.02f * p))
                .Then(() => TrackState(analytics, "Meta_LoadHangar_InitHangar_SUCCEESS"))
                .Then(() =>
                {
                    // Dispose comes first so the loading handle is released while the view it
                    // belongs to still exists.
                    loading.Dispose();
                    Destroy(loadingVm.gameObject);
                })
                .Then(() => TrackState(analytics, "Meta_LoadHangar_ShowHangar_SUCCEESS"))
                .Then(() => AdditionalInit(container))
                .Then(() => TrackState(analytics, "Meta_LoadHangar_AdditionalInit_SUCCEESS"))
                .Then(() =>
                {
                    // A null model is treated like the tutorial break: the chain ends as a success
                    // without calling Update.
                    var hangarModel = Core.Utils.TryToResolve<IHangarModel>();
                    if (hangarModel == null)
                    {
                        throw new BreakePromiseException();
                    }
                    
                    hangarModel.Update();
                })
                .Then(() => TrackState(analytics, "Meta_LoadHangar_HangarModel_Update_SUCCEESS"))
                .Then(guiSequence.Resolve, e =>
                    {
                        if (e is BreakePromiseException)
                        {
                            guiSequence.Resolve();
                            return;
                        }
                        
                        // Each inner exception of an AggregateException is logged on its own, the
                        // same unwrapping HandleAsyncException does.
                        if (e is AggregateException aggregateException)
                        {
                            foreach (var ex in aggregateException.InnerExceptions)
                            {
                                NamedLogger.Error(nameof(MetaLoader), ex, "Something wrong");
                            }
                        }
                        else
                        {
                            NamedLogger.Error(nameof(MetaLoader), e, "Something wrong");
                        }
                        
                        TrackState(analytics, "Meta_LoadHangar_FAILED");
                        // Rejecting guiSequence propagates the failure to Start, which shows the
                        // retry popup.
                        guiSequence.Reject(e);
                    })
                .Done();

            return loading.Look(guiSequence);
        }

        /// <summary>
        /// Promise.Sequence runs the localization load to completion before starting the config
        /// load, each through LoadCachedFile and its retry-after-cache-clear path.
        /// </summary>
        private static IPromise LoadConfigStartup(DiContainer container, AnalyticsDataProvider analytics)
        {
            return Promise.Sequence(
                () => LoadCachedFile(container.Resolve<IResourceFactory>(), "Localization/localizationSource", container.Resolve<IlocalizationManager>().Load)
                    .Then(() => TrackState(analytics, "Meta_LoadConfigStartup_Localization")),
                () => LoadCachedFile(container.Resolve<IResourceFactory>(), "Configs/Config", container.Resolve<ConfigService>().Load)
                    .Then(() => TrackState(analytics, "Meta_LoadConfigStartup_Config")));
        }

        /// <summary>
        /// Loads the maps config through the cached-file path; AdditionalInit calls this again
        /// after the hangar is shown.
        /// </summary>
        private static IPromise LoadConfigGameplay(DiContainer container, AnalyticsDataProvider analytics)
        {
            return Promise.Resolved()
                .Then(() => LoadCachedFile(container.Resolve<IResourceFactory>(), "Configs/MapsConfig", container.Resolve<IMapsConfigsProvider>().Load))
                .Then(() => TrackState(analytics, "Meta_LoadConfigGameplay_MapsConfig"));
        }
        
        /// <summary>
        /// The remote data update runs only when online mode is on and the cached config is not
        /// marked offline; otherwise this step resolves at once. Its progress maps into 0.1–0.3, so
        /// 0.5 becomes 0.1 + 0.2 × 0.5 = 0.2.
        /// </summary>
        private static IPromise LoadConfigHangar(DiContainer container, AnalyticsDataProvider analytics)
        {
            var request = new Promise();

            Promise.Resolved()
                .Then(() => TrackState(analytics, "Meta_LoadConfigHangar_started"))
                .Then(() => ApplicationConfig.UseOnlineMode && !CachedFileStorage.IsConfigOffline
                    ? container.Resolve<IDataUpdaterService>().Request()
                    : Promise.Resolved())
                .Progress(p => request.ReportProgress(0.1f + 0.2f * p))
                .Then(() => TrackState(analytics, "Meta_LoadConfigHangar_RemoteConfigsDownloaded"))
                .Then(() => request.Resolve(), e => request.Reject(e))
                .Done();

            return request;
        }

        /// <summary>
        /// Runs after the loading view is gone. IAP init failures are logged and tracked but never
        /// reject, so only the config, quality and IFacebookService steps can fail this promise.
        /// </summary>
        private static IPromise AdditionalInit(DiContainer container)
        {
            var analytics = container.Resolve<AnalyticsDataProvider>();
            var request = new Promise();

            Promise.Resolved()
                .Then(() => TrackState(analytics, "Meta_AdditionalInit_Started"))
                .Then(() => LoadConfigGameplay(container, analytics))
                .Then(() => TrackState(analytics, "Meta_AdditionalInit_GameplayConfig"))
                .Then(() => LoadCachedFile(container.Resolve<IResourceFactory>(), "Configs/Quality", container.Resolve<IQualityManager>().Load))
                .Then(() => TrackState(analytics, "Meta_AdditionalInit_QualityManager"))
                .Then(() => container.Resolve<IFacebookService>().Init())
                .Then(() => TrackState(analytics, "Meta_AdditionalInit_Facebook"))
                .Then(() =>
                {
                    // Wrapper promise that is always resolved, which isolates the purchasing init
                    // result from the outer chain.
                    var combinedGuiSequence = new Promise();
                    container.Resolve<IInAppPurchasing>().Init()
                        .Progress(p => combinedGuiSequence.ReportProgress(p))
                        .Then(() => TrackState(analytics, "Meta_additional_init_iaps"),
                            e =>
                            {
                                Debug.LogWarning($"{nameof(MetaLoader)} IAPs init FAILED - {e}");
                                TrackState(analytics, "Meta_additional_init_iaps_failed");
                            })
                        .Finally(() => combinedGuiSequence.Resolve())
                        .Done();
                    return combinedGuiSequence;
                })
                .Progress(p => request.ReportProgress(p))
                .Then(() => request.Resolve(), e => request.Reject(e))
                .Done();

            return request;
        }

        /// <summary>
        /// Instantiates the result screen, finds its IMatchResultViewModel among the children,
        /// injects it and hands it the match result; the returned promise settles only once the
        /// delayed Load of that view model finishes.
        /// </summary>
        public static IPromise LoadPostScreen(DiContainer container, PostGameScreen.MatchResultSave resultSave)
        {
            var analytics = container.Resolve<AnalyticsDataProvider>();
            TrackState(analytics, "Meta_load_post_screen");
            
            var resourceFactory = container.Resolve<IResourceFactory>();
            
            NamedLogger.Log("PostScreen", "Loading 'PostMatchScreen'");
            // Held outside the lambdas so the delayed callback in the second step can reach the
            // view model found in the first.
            IMatchResultViewModel result = null;
            return resourceFactory.Instantiate<GameObject>("ResultScreenUI")
                .Then(go =>
                {
                    NamedLogger.Log("PostScreen", "PostMatchScreen loaded");
                    result = go.GetComponentInChildren<IMatchResultViewModel>();
                    container.Inject(result);
                    
                    result.SetMatchResult(resultSave);
                    TrackState(analytics, "Meta_load_post_screen_finished");
                })
                .Then(() =>
                {
                    var resPromise = new Promise();
                    // The result screen loads only after the "PostMatchResultTime" design value in
                    // seconds (2 if unset), and the gameplay scene's sounds are released only
                    // after it finishes or fails loading.
                    container.Resolve<CoroutineRunner>().ExecuteAfterSeconds(() =>
                    {
                        result.Load().Then(() =>
                        {
                            container.Resolve<ISoundManager>().ReleaseGameplayScene();
                            resPromise.Resolve();
                        }, e =>
                        {
                            container.Resolve<ISoundManager>().ReleaseGameplayScene();
                            resPromise.Reject(e);
                        }).Done();
                    }, container.Resolve<ConfigService>().GetDesignFloat("PostMatchResultTime", 2));

                    return resPromise;
                });
        }

        /// <summary>
        /// Runs three stages, each about a third of the progress: startup configs (0–0.33), terms
        /// of use (0.33–0.66) and version check (0.66–0.99). The version check is a
        /// self-referencing delegate that repeats after each outdated-version popup until the check
        /// passes or fails.
        /// </summary>
        private static IPromise CheckOnStart(DiContainer container, AnalyticsDataProvider analytics)
        {
            var promise = new Promise();

            // Declared as null first so the lambda can refer to itself in its own body for the
            // retry.
            Func<IPromise> checkVersion = null;
            checkVersion = () =>
            {
                var result = new Promise();
                // Two outdated results followed by a success mean two popups and two store-link
                // openings before result resolves.
                container.Resolve<IDataUpdaterService>().CheckVersion()
                    .Progress(result.ReportProgress)
                    .Then(res =>
                    {
                        if (res)
                        {
                            NamedLogger.Log(nameof(MetaLoader), "Version check success");
                            result.Resolve();
                            return;
                        }
                        // The store link comes from the "AndroidForceUpdateStoreLink" design
                        // value, and the next check runs only after the link is opened.
                        container.Resolve<IGeneralPopupService>().ShowNewVersionPopup()
                            .Then(button => Application.OpenURL(container.Resolve<ConfigService>()
                                .Get<DesignVariableConfigData>("AndroidForceUpdateStoreLink").Value))
                            .Then(checkVersion)
                            .Then(() => result.Resolve(), e => result.Reject(e))
                            .Done();
                        
                        // Runs as soon as the popup is requested, not after the user answers it.
                        Debug.LogError("Outdated version");
                    })
                    .Catch(e =>
                    {
                        Debug.LogException(e);
                        // The connection popup is shown through the Dispatcher, and result is
                        // rejected only after the user presses a button.
                        container.Resolve<Dispatcher>().Invoke(() =>
                        {
                            container.Resolve<IGeneralPopupService>().ShowConnectionErrorPopup()
                                .Then(b => result.Reject(e))
                                .Done();
                        });
                    })
                    .Done();
                return result;
            };

            Promise.Resolved()
                .Then(() => TrackState(analytics, "Meta_CheckOnStart_Started"))
                .Then(() => LoadConfigStartup(container, analytics))
                .Progress(p => promise.ReportProgress(0.0f + 0.33f * p))
                .Then(() => TrackState(analytics, "Meta_CheckOnStart_ConfigLoaded"))
                .Then(() =>
                {
                    // The "TermsAccepted" key persists through PlayerPrefsUtils, so once accepted
                    // the popup is skipped on every later start and retry.
                    if (PlayerPrefsUtils.Storage.Has("TermsAccepted"))
                    {
                        return Promise.Resolved();
                    }

                    var innerPromise = new Promise();

                    container.Resolve<IResourceFactory>()
                        .Instantiate<TermsOfUsePopup>("TermsOfUsePopup")
                        .Then(popup =>
                        {
                            popup.OnOkPressed += () =>
                            {
                                PlayerPrefsUtils.Storage.Set("TermsAccepted", "yes");
                                Destroy(popup.gameObject);
                                TrackState(analytics, "Meta_init_accept_terms_success");
                                innerPromise.Resolve();
                            };

                            // Cancelling quits the application, so innerPromise is left unsettled
                            // on that path.
                            popup.OnCancelPressed += () =>
                            {
                                TrackState(analytics, "Meta_init_accept_rejected");
                                Core.Utils.QuitApplication();
                            };
                        }).Done();

                    return innerPromise;
                })
                .Progress(p => promise.ReportProgress(0.33f + 0.33f * p))
                .Then(() => TrackState(analytics, "Meta_CheckOnStart_TermsOfUseAccepted"))
                .Then(checkVersion)
                .Progress(p => promise.ReportProgress(0.66f + 0.33f * p))
                .Then(() => TrackState(analytics, "Meta_CheckOnStart_VersionValidated"))
                .Then(() => promise.Resolve(), e => promise.Reject(e))
                .Done();

            return promise;
        }

        /// <summary>
        /// The scene coroutine reports into innerResult, which this step maps to 0–0.9; starting
        /// the performance session fills 0.9–1.
        /// </summary>
        private IPromise LoadScenes(DiContainer container, AnalyticsDataProvider analytics)
        {
            var promise = new Promise();

            Promise.Resolved()
                .Then(() => TrackState(analytics, "Meta_load_scenes_started"))
                .Then(() =>
                {
                    var innerResult = new Promise();
                    // innerResult is handed to the coroutine for progress reports and is settled
                    // from the coroutine runner's own promise once the coroutine ends.
                    container.Resolve<CoroutineRunner>().ToPromise(LoadHangarsScenesCoroutine(analytics, innerResult))
                        .Then(() => innerResult.Resolve(), e => innerResult.Reject(e))
                        .Done();
                    return innerResult;
                })
                .Progress(p => promise.ReportProgress(0.9f * p))
                .Then(() => TrackState(analytics, "Meta_load_scenes_finished"))
                .Then(() => container.Resolve<IPerformanceAnalyzer>().StartSession("Meta", "Hangar"))
                .Progress(p => promise.ReportProgress(0.9f + 0.1f * p))
                .Then(() => TrackState(analytics, "Meta_load_performance_started"))
                .Then(() => promise.Resolve(), e => promise.Reject(e))
                .Done();

            return promise;
        }

        /// <summary>
        /// Activates the MetaUIViewModel game object; any exception thrown inside the Then becomes
        /// a rejection of promise.
        /// </summary>
        private IPromise InitHangar(DiContainer container, AnalyticsDataProvider analytics)
        {
            var promise = new Promise();

            Promise.Resolved()
                .Then(() => Core.Utils.TryToResolve<MetaUIViewModel>().gameObject.SetActive(true))
                    .Then(() => TrackState(analytics, "Meta_load_scene_init"))
                .Then(() =>
                {
                    // Full progress is reported before resolving so the loading bar reaches its
                    // end, 0.98 + 0.02 × 1 = 1.
                    promise.ReportProgress(1);
                    promise.Resolve();
                }, e => promise.Reject(e))
                .Done();

            return promise;
        }

        /// <summary>
        /// Loads "HangarUI" additively with progress 0–0.8, then unloads any open scene named
        /// "Bootstrap", placing its progress in the remaining range by that scene's index.
        /// </summary>
        private IEnumerator LoadHangarsScenesCoroutine(AnalyticsDataProvider analytics, Promise promise)
        {
            TrackState(analytics, "Hangar_load_started");

            yield return Core.Utils.LoadScene("HangarUI", LoadSceneMode.Additive, p => promise.ReportProgress(p * 0.8f));

            TrackState(analytics, "Hangar_load_scene_loaded");
            
            for (var i = 0; i < SceneManager.sceneCount; ++i)
            {
                // The step size is recomputed from the current scene count on each pass.
                var temp = 1f / SceneManager.sceneCount;
                if (SceneManager.GetSceneAt(i).name == "Bootstrap")
                {
                    yield return Core.Utils.UnloadScene("Bootstrap", p => promise.ReportProgress(0.8f + i * temp + temp * p));
                }
            }
            
            TrackState(analytics, "Hangar_load_bootstrap_disposed");
        }

        /// <summary>
        /// Progress splits as social auth 0–0.4, server profile 0.4–0.9 and social connect 0.9–1;
        /// without authentication it jumps straight to 1 after the profile loads.
        /// </summary>
        public static IPromise LoadProfile(DiContainer container, AnalyticsDataProvider analytics)
        {
            var promise = new Promise();

            AuthSocial(container, analytics).Progress(p => promise.ReportProgress(0.4f * p))
                .Then(a =>
                {
                    // The bool is interpolated as "True" or "False", giving ids such as
                    // "Meta_load_social_auth_True".
                    TrackState(analytics, $"Meta_load_social_auth_{a}");
                    return a;
                })
                .Then(isAuth => LoadProfileFromServer(container, analytics).Progress(p => promise.ReportProgress(0.4f + 0.5f * p))
                    .Then(() => TrackState(analytics, "Meta_load_profile_from_server_loaded"))
                    .Then(() =>
                    {
                        if (isAuth)
                        {
                            return container.Resolve<ISocialConnection>().Connect(GetSocialService(container))
                                .Progress(p => promise.ReportProgress(0.9f + 0.1f * p));
                        }
                        
                        promise.ReportProgress(1f);
                        return Promise.Resolved();
                    }))
                .Then(() =>
                {
                    var updateTimerService = container.Resolve<TimersUpdateService>();
                    // Begin is skipped when the timers service is already running, so repeated
                    // loads through Start's retry do not start it twice.
                    if (!updateTimerService.IsRunning)
                    {
                        updateTimerService.Begin();
                    }
                    
                    return Promise.Resolved();
                })
                .Then(() => TrackState(analytics, "Meta_init_update_timers"))
                .Then(promise.Resolve, promise.Reject)
                .Done();

            return promise;
        }
        
        /// <summary>
        /// Resolves after the profile arrives and its player id is stored as the IAppsFlyerService
        /// customer id; on failure it shows the unknown-error popup and rejects only after a button
        /// press. Progress is set to 1 on both paths.
        /// </summary>
        private static IPromise LoadProfileFromServer(DiContainer container, AnalyticsDataProvider analytics)
        {
            NamedLogger.Log(nameof(MetaLoader), "LoadProfileFromServer");
            var result = new Promise();
            
            container
                .Resolve<IProfileProvider>()
                .GetProfile(true, true)
                .Then(a =>
                {
                    TrackState(analytics, "Meta_load_profile_requested");
                    return a;
                })
                .Then(
                    profile =>
                    {
                        result.ReportProgress(1f);
                        container.Resolve<IAppsFlyerService>().CustomerId = profile.PlayerId;
                        result.Resolve();
                    },
                    e =>
                    {
                        result.ReportProgress(1f);
                        container.Resolve<IGeneralPopupService>()
                            .ShowUnknownErrorPopup()
                            .Then(b => result.Reject(e))
                            .Done();
                    });
            
            return result;
        }

        /// <summary>
        /// Returns null when no service is bound or automatic login is not allowed; that null makes
        /// AuthSocial skip login.
        /// </summary>
        private static ISocialService GetSocialService(DiContainer container)
        {
            var service = container.Resolve<ISocialService>();
            return service != null && service.IsAutoAuthAllow ? service : null;
        }

        /// <summary>
        /// Never rejects: without a service it yields false, and any failure in selecting or
        /// authenticating is recovered into the service's current IsAuthenticated value.
        /// </summary>
        private static IPromise<bool> AuthSocial(DiContainer container, AnalyticsDataProvider analytics)
        {
            var social = GetSocialService(container);
            if (social == null)
            {
                return Promise<bool>.Resolved(false);
            }

            return social.UseAsDefault()
                .Then(() => TrackState(analytics, "Meta_load_social_service_selected"))
                .Then(() => social.Authenticate())
                .Then(() => TrackState(analytics, "Meta_load_social_service_authenticated"))
                .Then(() => Promise<bool>.Resolved(social.IsAuthenticated),
                    e => Promise<bool>.Resolved(social.IsAuthenticated));
        }

        /// <summary>
        /// Each call logs a realtime timestamp for load timing, reports the id to analytics as a
        /// technical state with true, and logs the message, or the id when no message is given.
        /// </summary>
        private static void TrackState(AnalyticsDataProvider analytics, string analyticsId, string message = null)
        {
            Debug.Log($"[LoadingTime] Meta loader state finished {analyticsId}:{Time.realtimeSinceStartup}");
            analytics.OnTechnicalGameState(analyticsId, true);
            NamedLogger.Log(nameof(MetaLoader), message ?? analyticsId);
        }

        /// <summary>
        /// Unwraps one level of AggregateException so every inner exception is logged separately
        /// under the given name and message.
        /// </summary>
        public static void HandleAsyncException(Exception e, string name, string message)
        {
            if (e is AggregateException aggregateException)
            {
                foreach (var ex in aggregateException.InnerExceptions)
                {
                    NamedLogger.Error(name, ex, message);
                }
            }
            else
            {
                NamedLogger.Error(name, e, message);
            }
        }
        
        /// <summary>
        /// Loads a cached text resource as a pair and passes both parts to callback. If callback
        /// throws, the cache entry is cleared and callback runs again on the pair
        /// ClearCachedTextFile returns; a second failure, or a load failure, rejects the result.
        /// </summary>
        public static IPromise LoadCachedFile(IResourceFactory resourceFactory, string resource, Action<byte[], string> callback)
        {
            var result = new Promise();

            CachedFileStorage.LoadCachedTextFile(resourceFactory, resource)
                .Then(tuple =>
                {
                    try
                    {
                        callback(tuple.Item1, tuple.Item2);
                        return Promise.Resolved();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        return CachedFileStorage.ClearCachedTextFile(resourceFactory, resource)
                            .Then(pair => callback(pair.Item1, pair.Item2));
                    }
                })
                .Done(
                    () => result.Resolve(),
                    exception => result.Reject(exception));

            return result;
        }

        /// <summary>
        /// Used only as a signal that ends LoadHangar's chain early; its final handler treats it as
        /// success.
        /// </summary>
        private class BreakePromiseException : SystemException
        {
        }
    }
}
