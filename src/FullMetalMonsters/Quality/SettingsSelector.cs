/*
 * Chooses the presets for this device. It first picks a model name from the device model mappings,
 * then resolves that model's preset names in the DeviceMapping. Check never returns true, so the
 * model always resolves to "Unknown" whenever no exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FullMetalMonsters.Quality
{
    internal static class SettingsSelector
    {
        public static List<QualityPreset> GetPresets(QualitySettings settings)
        {
            string deviceModel = "Unknown";
            deviceModel = SelectModelByMapping(settings);
            Debug.LogFormat("Device model: {0}", deviceModel);

            // QualityManager always adds an Unknown entry. A missing model only logs a warning and
            // yields no presets, so no preset can be selected.
            var devModel = settings.DeviceMapping.FirstOrDefault(u => u.Key == deviceModel);
            if (devModel == null) {
                Debug.LogWarningFormat("Can not get quality preset for {0}", deviceModel);
                return new List<QualityPreset>();
            }
               
            // First throws if a mapping lists a preset name that no preset has.
            Debug.LogFormat("Available quality presets: {0}", string.Join(",", devModel.Value.Select(name =>
                settings.Presets.First(preset => preset.Name == name))));
                
            // The order of names is kept. QualityInfo takes the first preset with a matching tag,
            // so earlier names win.
            return devModel.Value.Select(name =>
                settings.Presets.First(preset => preset.Name == name)).ToList();
        }

        private static string SelectModelByMapping(QualitySettings settings)
        {
            // The first mapping that passes Check supplies the model name.
            foreach (var modelMapping in settings.DeviceModelMappings) {
                if (Check(modelMapping)) {
                    return modelMapping.Model;
                }
            }
            
            return "Unknown";
        }

        private static bool Check(DeviceModelMapping modelMapping)
        {
            // The four listed types return false, and any other enum value throws
            // ArgumentOutOfRangeException.
            switch (modelMapping.Type) {
                case ModelMapping.Undefined:
                case ModelMapping.Gpu:
                case ModelMapping.Resolution:
                case ModelMapping.GpuAndResolution:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
