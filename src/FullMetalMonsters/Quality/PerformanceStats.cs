/*
 * Samples FPS and the quality level once per frame into the current session. Update feeds
 * CollectData into Session.Add. StartSession logs and archives the previous session's analysis,
 * then passes the new tags to the quality manager before it starts recording again.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System.Linq;

namespace FullMetalMonsters.Quality
{
    public class PerformanceStats : MonoBehaviour, IPerformanceAnalyzer
    {
        private readonly List<Session> _finishedSessions = new List<Session>();

        private DeviceQualityManager _qualityManager;
        private IFpsCounter _fpsCounter;
        private Session _currentSession;

        [Inject]
        public void Init(DeviceQualityManager qm, IFpsCounter fps)
        {
            _qualityManager = qm;
            _fpsCounter = fps;
        }

        private void Update()
        {
            // The session is null until the first StartSession, so frames before that call are not
            // sampled.
            _currentSession?.Add(CollectData());
        }

        private PerformanceData CollectData()
        {
            return new PerformanceData() {
                Fps = _fpsCounter.Fps,
                QualityLevel = _qualityManager.CurrentLevel
            };
        }

        public void StartSession(string primaryTag, params string[] tags)
        {
            if (_currentSession != null) {
                Debug.LogFormat("End performance session {0}", string.Join(",", _currentSession.Tags));
                _finishedSessions.Add(_currentSession);
                Debug.Log(_currentSession.Analyze().ToString());
            }
            
            // The primary tag is appended after the extra tags; StartSession("Gameplay", "Boss")
            // yields Boss,Gameplay.
            var allTags = new List<string>(tags) {primaryTag};
            
            // The tags reach the quality manager before the new session exists, so the new session
            // records no samples before the retag.
            _qualityManager.SetTags(allTags);

            Debug.LogFormat("Start performance session {0}", string.Join(",", allTags));
            
            _currentSession = new Session(allTags);
        }

    }
}
