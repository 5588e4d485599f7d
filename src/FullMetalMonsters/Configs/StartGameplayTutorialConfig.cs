/*
 * Serializable tutorial-step settings for the opening gameplay session (location, dino ids,
 * prefabs, objective and timing lists), whose constructor ties the config to
 * StartGameplayTutorialStep through TypeName.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Configs
{
  [System.Serializable]
  [ConfigCategory("CommonConfigCategory")]
  public class StartGameplayTutorialConfig : TutorialStepConfig
  {
    public string Location;
    public string WalkingDinoId;
    public string FlyingDinoId;
    public string BurstDinoId;
    public string PreloaderPrefabPath;
    public MatchObjective Objective;
    public int Preset;
    public int SpawnPoint;
    public string LookAtPointPrefab;
    public string MoveToPointPrefab;
    public string FlyToPointPrefab;
    public List<float> MessageDelayTimes;
    public List<float> StatesSwitchTimes;
    /// <summary>
    /// Defaults to 0.2 when serialized data leaves it unset.
    /// </summary>
    public float BotHpMultiplier = 0.2f;

    public StartGameplayTutorialConfig()
    {
      // nameof gives just "StartGameplayTutorialStep", without the Meta qualifier.
      TypeName = nameof(Meta.StartGameplayTutorialStep);
    }
  }
}
