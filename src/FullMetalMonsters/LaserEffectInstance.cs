/*
 * Draws a laser beam as one quad mesh whose UVs pick a cell of a sprite sheet that advances with
 * time. UpdateEffect places, rotates and scales the transform from the params, resets the
 * lifetime, picks the frame from level time and rewrites the UVs, building the mesh on first use.
 * LateUpdate tints the material from a gradient. While the mesh exists and the lifetime has not
 * gone negative, the tint cycles once per second. Stop flags the mesh for rebuilding when the
 * object is inactive.
 */
using UnityEngine;
using FullMetalMonsters.FX;

namespace FullMetalMonsters
{
namespace FX
{
	public class LaserEffectInstance : EffectInstance
	{
		[SerializeField]
		private float _width;
		[SerializeField]
		private float _spritesAnimFPS = 25;
		[SerializeField]
		private float _animUVScrollTimeScale;
		[SerializeField]
		private int _spritesCountX;
		[SerializeField]
		private int _spritesCountY;
		[SerializeField]
		private int _spritesStartPosX;
		[SerializeField]
		private int _spritesStartPosY;
		[SerializeField]
		private int _spritesAnimShiftX;
		[SerializeField]
		private int _spritesAnimShiftY;
		[SerializeField]
		private Gradient _colorOverLifetime;
		[SerializeField]
		private float _textureTileCount;
		private Color _col;

		private Vector3[] _vertices;
		private Vector2[] _uv;
		private int[] _indices;
		private Vector4 _currentFrameUV;
		private int _frameNum;
		private float lastVal = 0;
		
		private Mesh _energyMesh;
		private bool _meshInited;

		public override void Stop()
		{
			base.Stop();
			if(!gameObject.activeSelf)
				_meshInited = false;
		}

		public override void FallOff()
		{
			
		}

		public override void UpdateEffect(VisualEffectParams parameters)
		{
			
			base.UpdateEffect(parameters);
			transform.position = parameters.Position;
			transform.rotation = Quaternion.LookRotation(parameters.Direction);
			transform.localScale = parameters.Size;
			_col = parameters.Color;
			// Length drives tiling along the beam, e.g. Size.z 250 repeats the frame 2.5 times
			// along u.
			_textureTileCount = parameters.Size.z / 100f;
			_currentTimeToLive = _timeToLive;
			// Frame index from level time, e.g. 2 s at 25 fps gives frame 50.
			_frameNum = Mathf.FloorToInt(Time.timeSinceLevelLoad * _spritesAnimFPS);
			
			UpdateMesh(parameters);
		}

		public override void LateUpdate()
		{
			base.LateUpdate();
			if(_meshInited && _currentTimeToLive < 0)
			{
				// lastVal is not advanced in this branch, so the gradient is read one frame's time
				// past the last phase sampled while alive, clamped to 1.
				GetComponent<MeshRenderer>().material.SetColor("_Color", _col * _colorOverLifetime.Evaluate(Mathf.Clamp01(lastVal + Time.deltaTime * 1))); 
			}
			else
			{
				// Fractional part of the time, e.g. 3.7 s gives 0.7.
				lastVal = Time.time - Mathf.Floor(Time.time);
				GetComponent<MeshRenderer>().material.SetColor("_Color", _col * _colorOverLifetime.Evaluate(lastVal));
			}
			
		}

		private Vector2 ClampUVToFrame(Vector2 uv)
		{
			// Maps a quad corner into the current cell: u is scaled by cell width and tile count,
			// v by cell height, then offset by the cell origin.
			return new Vector2(uv.x * _currentFrameUV.z * _textureTileCount + _currentFrameUV.x, uv.y * (_currentFrameUV.w) + _currentFrameUV.y);
		}

		private void UpdateMesh(VisualEffectParams parameters)
		{
			if(!_meshInited)
			{
				CreateMesh();
			}
			// The cell origin is (start + frame*shift % count) / count per axis. For example,
			// start 0, shift 1, 4 columns and frame 50 give 50 % 4 = 2, so u origin 0.5 with width
			// 0.25.
			_currentFrameUV = new Vector4((_spritesStartPosX + (_frameNum * _spritesAnimShiftX) % _spritesCountX) * 1f / _spritesCountX,  (_spritesStartPosY + (_frameNum * _spritesAnimShiftY) % _spritesCountY) * 1f / _spritesCountY, 1f / _spritesCountX,  1f / _spritesCountY);

			_uv[0] = ClampUVToFrame(new Vector2(0, 0));
			_uv[1] = ClampUVToFrame(new Vector2(0, 1));
			_uv[2] = ClampUVToFrame(new Vector2(1, 0));
			_uv[3] = ClampUVToFrame(new Vector2(1, 1));
			_energyMesh.uv = _uv;
		}

		private void CreateMesh()
		{
			_vertices = new Vector3[4];
			_uv = new Vector2[4];
			_indices = new int[6];

			// Two triangles, 0-1-3 and 3-2-0, cover the quad.
			_indices[0] = 0;
			_indices[1] = 1;
			_indices[2] = 3;

			_indices[3] = 3;
			_indices[4] = 2;
			_indices[5] = 0;

			_energyMesh = new Mesh();
			GetComponent<MeshFilter>().mesh = _energyMesh;
			// Marked dynamic because the UVs are rewritten on every update.
			_energyMesh.MarkDynamic();

			_energyMesh.Clear();

			// The near edge spans ±_width across x at the origin and the far edge is one unit
			// forward, so localScale stretches the quad into the beam.
			_vertices[0] = -Vector3.right * _width;
			_vertices[1] = Vector3.right * _width;

			_vertices[2] = Vector3.forward - Vector3.right * _width;
            _vertices[3] = Vector3.forward + Vector3.right * _width;

			_energyMesh.vertices = _vertices; 
			_energyMesh.triangles = _indices;

			_meshInited = true;

		}
	}
}
}
