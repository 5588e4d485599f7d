// Stand-in for Zenject's ProjectContext (Extenject DI): the root container, made on first use from the "ProjectContext" prefab resource, working.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9999)]
    public class ProjectContext : Context
    {
        private static ProjectContext _instance;

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var prefab = Resources.Load<GameObject>("ProjectContext");
                    var gameObject = prefab != null ? DiContainer.CloneInactive(prefab, null) : new GameObject("ProjectContext");
                    var context = gameObject.GetComponent<ProjectContext>();
                    _instance = context != null ? context : gameObject.AddComponent<ProjectContext>();
                    DontDestroyOnLoad(gameObject);
                    try
                    {
                        _instance.Install(null, _instance.transform);
                    }
                    finally
                    {
                        gameObject.SetActive(prefab == null || prefab.activeSelf);
                    }
                }
                return _instance;
            }
        }

        internal override IEnumerable<GameObject> InjectRoots()
        {
            return new[] { gameObject };
        }

        internal override IEnumerable<GameObject> SearchRoots()
        {
            return gameObject.scene.GetRootGameObjects();
        }
    }
}
