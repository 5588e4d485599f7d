/*
 * Measures rendering cost across a level and saves it as heatmap images. The constructor sets the
 * camera projection, fills the static Params from the config unless they were set beforehand, and
 * starts a coroutine. The coroutine walks a square grid over the area of the collider named
 * CollisionBorder and places the camera above the ground at each cell. There it lets a few frames
 * render in each tested direction and records how far the frame time exceeds a 60 FPS budget.
 * Results are mapped to 0..1 and written as PNG files under the persistent data folder, then
 * Params are cleared and the Bootstrap scene is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Benchmark
{
    public class FPSBenchmarkService : Service
    {
        /// <summary>
        /// Static so a caller can set a run's parameters before the service is created; null means
        /// the config defaults are used.
        /// </summary>
        [CanBeNull]
        public static ExternalParams Params;
        private Camera _camera;
        /// <summary>
        /// The index in this list is both the bit in ExternalParams.Variants and the slot in each
        /// cell's result list; the viewer's LookDirection uses the same order.
        /// </summary>
        private List<Vector3> _variants = new List<Vector3>{ Vector3.left, Vector3.right, Vector3.forward, Vector3.back };
        private Coroutine _benchmarkCoroutine;

        [Inject]
        public FPSBenchmarkService(FPSBenchmarkConfig config, ICameraController camera, CoroutineRunner runner)
        {
            Begin();
            _camera = camera.GetCamera();
            _camera.projectionMatrix = CustomProjection.PerspectiveOffCenter(-0.575f, 0.575f, -0.575f, 0.575f, 
                _camera.nearClipPlane, _camera.farClipPlane);
            
            if (Params == null)
            {
                // The default enables every direction: with four variants, (1 << 4) - 1 = 15 sets
                // bits 0 to 3.
                Params = new ExternalParams()
                {
                    Resolution = config.GridX,
                    FramesSkip = 2,
                    Sides = config.Sided,
                    Detail = config.Detail,
                    Variants = (1 << _variants.Count) - 1,
                };
            }
            
            runner.Start(BenchmarkCoroutine(Params));
        }

        private long RenderSide(Stopwatch timer, ExternalParams config)
        {
            // Turns the last frame's unscaled duration minus 1/60 s, clamped to 0..1 s, into
            // 100-nanosecond units; a 26.7 ms frame is 0.01 s over budget and gives 100000.
            var v = Mathf.Clamp01(Time.deltaTime / Time.timeScale - (1f / 60f)) * 1000f * 10000;
            return (long) (v);
        }

        private float CalculateValue(float result, float min, float max)
        {
            // Linear map into 0..1, clamped; with min 100000 and max 333333 a result of 200000
            // gives 100000 / 233333 ≈ 0.43.
            return Mathf.Clamp01((result - min) / (max - min));
        }
        
        private IEnumerator BenchmarkCoroutine(ExternalParams config)
        {
            // A sleep timeout of -1 is SleepTimeout.NeverSleep, which keeps the device awake for
            // the whole run.
            Screen.sleepTimeout = -1;
            
            // In RenderSide units, 10 ms and about 33.3 ms over the 60 FPS budget map to 0 and 1.
            long min = 100000;
            long max = 333333;
            
            var timer = new Stopwatch();
            var collision = UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(el => el.name == "CollisionBorder");
            if (collision == null)
            {
                Debug.LogError("Need to have collider with CollisionBorder");
                SceneManager.LoadScene("Bootstrap");
                yield break;
            }
            
            // The grid covers the middle 90% of the border collider; each side is split into
            // Resolution steps, so samples start at the min corner and end one step short of max.
            var bounds = new Bounds(collision.bounds.center, collision.bounds.size * 0.9f);
            var gridXPos = bounds.min.x;
            var gridZPos = bounds.min.z;
            var stepX = (bounds.max.x - bounds.min.x) / config.Resolution;
            var stepZ = (bounds.max.z - bounds.min.z) / config.Resolution;
            
            var results = new List<List<long>>();

            _camera.transform.position = new Vector3(bounds.center.x, 1000, bounds.center.z);
            _camera.transform.rotation = Quaternion.LookRotation(Vector3.down);
            
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            
            for (int i = 0; i < config.Resolution; i++)
            {
                for (int j = 0; j < config.Resolution; j++)
                {
                    var pos = new Vector3(gridXPos + stepX * i, 1000, gridZPos + stepZ * j);
                    // Casts down from 1000 units over up to 3000 units to find the ground; on a
                    // miss the collider's centre height is used, and then the camera is raised 10
                    // units.
                    var rc = Physics.Raycast(pos, Vector3.down, out var hit, 3000);
                    if (rc)
                    {
                        pos.y = hit.point.y;
                    }
                    else
                    {
                        pos.y = collision.bounds.center.y;
                    }
                    pos.y += 10;
                    
                    _camera.transform.position = pos;
                    
                    var thisResult = new List<long>();
                    results.Add(thisResult);
                    // Four slots, one per direction, prefilled with long.MaxValue so directions
                    // left out by Variants or Sides map to 1 in the image.
                    thisResult.AddRange(new long[]{long.MaxValue, long.MaxValue, long.MaxValue, long.MaxValue});
                    
                    
                    if (config.Sides)
                    {
                        for (int variant = 0; variant < _variants.Count; variant++)
                        {
                            if ((config.Variants & (1 << variant)) != 0)
                            {
                                // The camera is parked far above the level for one frame before it
                                // is turned, and FramesSkip more frames pass before the
                                // measurement.
                                _camera.transform.position = Vector3.up * 100000;
                                yield return new WaitForEndOfFrame();
                                _camera.transform.rotation = Quaternion.LookRotation(_variants[variant], Vector3.up);
                                for (int skip = 0; skip < config.FramesSkip; skip++)
                                {
                                    yield return new WaitForEndOfFrame();
                                }
                                
                                thisResult[variant] = RenderSide(timer, config);
                            }
                        }
                    }

                    // The detail view is taken 70 units above ground looking straight down, and
                    // its result is appended as a fifth slot.
                    pos.y += 60;
                    if (config.Detail)
                    {
                        _camera.transform.position = pos;
                        _camera.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);

                        for (int skip = 0; skip < config.FramesSkip; skip++)
                        {
                            yield return new WaitForEndOfFrame();
                        }

                        thisResult.Add(RenderSide(timer, config));
                    }
                }
            }
            
            var benchmarkTexture = new Texture2D(config.Resolution, config.Resolution, TextureFormat.RGBA32, false);
            // Cell (i, j) sits at index i * Resolution + j, and SetPixels fills rows from bottom
            // to top, so the x grid index becomes the pixel row and the z index the pixel column.
            var textureColors = new Color[results.Count];

            if (config.Sides)
            {
                for (int i = 0; i < results.Count; i++)
                {
                    textureColors[i].r = CalculateValue(results[i][0], min, max);
                    textureColors[i].g = CalculateValue(results[i][1], min, max);
                    textureColors[i].b = CalculateValue(results[i][2], min, max);
                    textureColors[i].a = CalculateValue(results[i][3], min, max);
                }

                benchmarkTexture.SetPixels(textureColors);
                benchmarkTexture.Apply();
            }
            
            var detailsTexture = new Texture2D(config.Resolution, config.Resolution, TextureFormat.RGB565, false);

            if (config.Detail)
            {
                for (int i = 0; i < results.Count; i++)
                {
                    // textureColors is reused here; slot 4 exists only when Detail is on, which
                    // this branch requires.
                    var v = CalculateValue(results[i][4], min, max);
                    textureColors[i] = new Color(v, v, v);
                }

                detailsTexture.SetPixels(textureColors);
                detailsTexture.Apply();
            }

            // The file name is the scene name followed by the local time in this format, with
            // bench.png or detail.png appended below.
            var filename = SceneManager.GetActiveScene().name + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss");
            
            var dirPath = Path.Combine(Application.persistentDataPath, "BenchmarkSnapshots/");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            if (config.Sides)
            {
                File.WriteAllBytes(Path.Combine(dirPath, filename + "bench.png"), 
                    benchmarkTexture.EncodeToPNG());
            }
           if (config.Detail)
           {
               File.WriteAllBytes(Path.Combine(dirPath, filename + "detail.png"), 
                   detailsTexture.EncodeToPNG());
           }

           // Clearing Params makes the next run fall back to the config defaults.
           Params = null;

           SceneManager.LoadScene("Bootstrap");
        }
        
        public class ExternalParams
        {
            public int Resolution;
            public int FramesSkip;
            public bool Sides;
            public bool Detail;
            public int Variants;
        }
    }
}
