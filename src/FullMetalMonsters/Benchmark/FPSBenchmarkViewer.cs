/*
 * Shows saved benchmark images as a heatmap over the level. Awake lists the files in the snapshot
 * folder and loads the first. Selecting a file or moving the direction slider goes through Apply,
 * which publishes the image, its world corners, texel size and a channel mask as global shader
 * values and puts a heatmap replacement shader on the camera. Reset removes that shader, and
 * Update flies the camera from the input source.
 */
using System.IO;
using System.Linq;
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using AsyncOperation = UnityEngine.AsyncOperation;

namespace FullMetalMonsters.Benchmark
{
    public class FPSBenchmarkViewer : MonoBehaviour
    {
        public Dropdown _filenames;

        public Slider _sides;

        [Inject] private ICameraController _camera;
        [Inject] private UpdateService _update;
        [Inject] private IInputSource _input;
        
        private Texture2D _benchmarkTexture;
        private LookDirection _direction;
        private string _dirPath;
        /// <summary>
        /// Values match the channel order written by FPSBenchmarkService, R through A, with Average
        /// covering all four.
        /// </summary>
        public enum LookDirection
        {
            Left = 0,
            Right = 1,
            Forward = 2,
            Backward = 3,
            Average = 4
        }

        private void Awake()
        {
            _filenames.ClearOptions();
            _dirPath = Path.Combine(Application.persistentDataPath, "BenchmarkSnapshots/");
            var options = Directory.GetFiles(_dirPath)
                .ToList()
                .ConvertAll(path => path.Split('/').Last());
            _filenames.AddOptions(options);
            _benchmarkTexture = Texture2D.blackTexture;
            _filenames.value = 0;
            OnItemSelected(0);
        }

        public void Apply()
        {
            var collider = FindObjectsOfType<Collider>().First(el => el.name == "CollisionBorder");
            if (collider == null)
            {
                Debug.LogError("Need to have collider with CollisionBorder");
                return;
            }
            // Matches the 90% area used when recording, grown by one cell on each axis; the x size
            // is divided by the texture height because pixel rows come from the x grid index.
            var bounds = new Bounds(collider.bounds.center, collider.bounds.size * 0.9f + 
                new Vector3(collider.bounds.size.x / _benchmarkTexture.height, 0, 
                    collider.bounds.size.z / _benchmarkTexture.width));
            
            _benchmarkTexture.wrapMode = TextureWrapMode.Clamp;
            
            Shader.SetGlobalVector("BenchmarkCorners", 
                new Vector4(bounds.min.x, bounds.min.z, bounds.max.x, bounds.max.z));
            Shader.SetGlobalVector("BenchmarkTexelSize", 
                new Vector4(1f / _benchmarkTexture.width, 1f / _benchmarkTexture.height, 0, 0));
            Shader.SetGlobalTexture("BenchmarkTexture", _benchmarkTexture);
            var mask = Color.black;
            var shader = Shader.Find("Benchmarks/BenchmarkHeatmaps");
            switch (_direction)
            {
                case LookDirection.Left:
                    mask = new Color(1, 0, 0, 0);
                    break;
                case LookDirection.Right:
                    mask = new Color(0, 1, 0, 0);
                    break; 
                case LookDirection.Forward:
                    mask = new Color(0, 0, 1, 0);
                    break;
                case LookDirection.Backward:
                    mask = new Color(0, 0, 0, 1);
                    break;
                case LookDirection.Average:
                    mask = new Color(1, 1, 1, 1);
                    // Average enables all four channels and uses a separate shader.
                    shader = Shader.Find("Benchmarks/BenchmarkHeatmapsAverage");
                    break;
            }
            
            Shader.SetGlobalColor("BenchmarkColorMask", mask);
            _camera.GetCamera().SetReplacementShader(shader, null);
        }

        public void Reset()
        {
            _camera.GetCamera().SetReplacementShader(null, null);
        }

        public void OnItemSelected(int index)
        {
            _benchmarkTexture = new Texture2D(1, 1);
            _benchmarkTexture.LoadImage(File.ReadAllBytes(Path.Combine(_dirPath, _filenames.options[index].text)));
            _benchmarkTexture.Apply();
            Apply();
        }
        
        public void OnSidesChanged(float value)
        {
            // Reads the slider itself rather than the passed value; slider values 0 to 4 map to
            // Left through Average.
            _direction = (LookDirection) _sides.value;
            Apply();
        }

        public void Update()
        {
            _update.Update(Time.deltaTime);

            // Moves by the input direction rotated into camera space once per frame, without
            // deltaTime scaling, then takes the new view direction.
            _camera.Position += _camera.Rotation * _input.MoveDirection;
            _camera.Rotation = _input.ViewDirection;
        }
    }
}
