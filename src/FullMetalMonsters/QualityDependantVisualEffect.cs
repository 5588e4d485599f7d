/*
 * Forwards Play, Stop and Reserve to one of two effects picked by CurrentQuality. 0 selects the
 * high-quality effect and 1 the low-quality one; any other value makes every call do nothing.
 * Changing quality between Play and Stop sends Stop to the other effect.
 */
using UnityEngine;

namespace FullMetalMonsters
{
namespace FX
{
	public class QualityDependantVisualEffect : VisualEffect
	{
		public VisualEffect HiQualityVisualEffect;
		public VisualEffect LowQualityVisualEffect;
		public int CurrentQuality = 0;
		
		public override void Play(VisualEffectParams parameters)
		{
			if(CurrentQuality == 0)
				HiQualityVisualEffect.Play(parameters);
			else if (CurrentQuality == 1)
				LowQualityVisualEffect.Play(parameters);
		}
		
		public override void Stop(uint id)
		{
			if(CurrentQuality == 0)
				HiQualityVisualEffect.Stop(id);
			else if (CurrentQuality == 1)
				LowQualityVisualEffect.Stop(id);
		}
		
		public override void Reserve(int count)
		{
			if(CurrentQuality == 0)
				HiQualityVisualEffect.Reserve(count);
			else if (CurrentQuality == 1)
				LowQualityVisualEffect.Reserve(count);
		}
		
	}
}
}
