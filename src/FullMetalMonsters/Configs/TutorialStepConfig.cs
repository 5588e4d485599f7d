using System;
using System.Collections.Generic;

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
    }
}
