// Stand-in for Zenject's SceneContext (Extenject DI): a scene's container, child of a parent scene's or of the project's, working.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        private static readonly List<SceneContext> Live = new List<SceneContext>();

        [SerializeField]
        private List<string> _contractNames = new List<string>();

        [SerializeField]
        private List<string> _parentContractNames = new List<string>();

        public IEnumerable<string> ContractNames
        {
            get { return _contractNames; }
            set { _contractNames = value.ToList(); }
        }

        public IEnumerable<string> ParentContractNames
        {
            get { return _parentContractNames; }
            set { _parentContractNames = value.ToList(); }
        }

        internal override IEnumerable<GameObject> InjectRoots()
        {
            return gameObject.scene.GetRootGameObjects();
        }

        internal override IEnumerable<GameObject> SearchRoots()
        {
            return gameObject.scene.GetRootGameObjects();
        }

        private void Awake()
        {
            Live.RemoveAll(context => context == null);
            var parent = Live.LastOrDefault(context => context.Container != null
                && context._contractNames.Intersect(_parentContractNames).Any());
            Live.Add(this);
            // When parent contract names are given but no live context has them, this uses the
            // project container, whereas Zenject throws.
            Install(parent != null ? parent.Container : ProjectContext.Instance.Container, null);
        }

        private void OnDestroy()
        {
            Live.Remove(this);
        }
    }
}
