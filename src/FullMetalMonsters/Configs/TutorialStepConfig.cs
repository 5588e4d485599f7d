using System;
using System.Collections.Generic;
using FullMetalMonsters.Meta;
using Zenject;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    [ConfigCategoryAttribute("CommonConfigCategory")]
    public class TutorialStepConfig : EntityWithId
    {
        public List<string> PreviousSteps = new List<string>();
        public int StepIndex = -1;
        public string TypeName;
        public bool CanBeSkipped;
        public int MaxAvailableLevel = -1;

        /// <summary>
        /// Not called by TutorialService, whose factory also picks the class named by TypeName but
        /// passes the TutorialHUD too; this passes only the config, the rest comes from the container.
        /// </summary>
        public virtual TutorialStep CreateStep(DiContainer container)
        {
            // TypeName must equal a TutorialStep subclass's short name exactly and
            // case-sensitively. The namespace is ignored, and Find gives null when nothing
            // matches.
            return (TutorialStep) container.Instantiate(
                ConfigSource.XmlConfigSource.GetAllSubTypes(typeof(TutorialStep)).Find(t => t.Name == TypeName),
                new object[] { this });
        }
    }
}
