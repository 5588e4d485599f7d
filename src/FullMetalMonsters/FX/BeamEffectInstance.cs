/*
 * Builds and animates a procedural beam mesh from a source point toward a destination point.
 * UpdateEffect places and aims the object, derives the segment count from the clamped distance,
 * and calls UpdateMesh. UpdateMesh reallocates buffers and re-randomizes the bend curves only
 * while meshInited is false. After that, each LateUpdate reuses the buffers: it rewrites every
 * cross-section through UpdateSegment with jitter and the current sprite-sheet frame, then
 * recolours the material over the lifetime. A new segment count, or stopping a deactivated
 * instance, forces a full rebuild.
 */
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class BeamEffectInstance : EffectInstance
    {
        /// <summary>
        /// Half-width of each cross-section, sampled from 0 to 1 along the beam; the vertices sit
        /// this far from the centre on local x and y.
        /// </summary>
        [SerializeField] AnimationCurve _sizeOverLength;
        [SerializeField] float          _maxHeight;
        [SerializeField] float          _minHeight;
        [SerializeField] float          _maxXShift;

        /// <summary>
        /// Upper clamp for the beam length and divisor for the bend amplitude: a beam at half this
        /// range gets half the random height and sideways shift.
        /// </summary>
        [SerializeField] float _effectMaxRange = 600f;

        [SerializeField] int _textureTileCount;
        [SerializeField] float _animShift;
        [SerializeField] float _animUVScrollTimeScale;
        [SerializeField] int _spritesCountX;
        [SerializeField] int _spritesCountY;
        [SerializeField] int _spritesStartPosX;
        [SerializeField] int _spritesStartPosY;

        [SerializeField] int _spritesAnimShiftX;
        [SerializeField] int _spritesAnimShiftY;
        [SerializeField] float _spritesAnimFPS = 25f;

        [SerializeField] Gradient _colorOverLifetime;
        [SerializeField] float _segmentLength;

        /// <summary>
        /// Keys at 0 and 1 stay zero, so before jitter the beam's ends lie on its axis; only the
        /// two middle keys are moved on each rebuild.
        /// </summary>
        AnimationCurve _heightOverLength;
        AnimationCurve _xShiftOverLength;
        float _currentEffectRange;
        int _segmentCount;
        Vector3[] _vertices;
        Vector2[] _uv;
        int[] _indices;
        Vector4 _currentFrameUV;
        int _frameNum;
        Mesh _energyMesh;

        void InitCurves() {
            if (_heightOverLength == null) {
                _heightOverLength = new AnimationCurve();
                _heightOverLength.AddKey(0, 0);
                _heightOverLength.AddKey(0.1f, 0);
                _heightOverLength.AddKey(0.2f, 0);
                _heightOverLength.AddKey(1f, 0);
            }

            if (_xShiftOverLength == null) {
                _xShiftOverLength = new AnimationCurve();
                _xShiftOverLength.AddKey(0, 0);
                _xShiftOverLength.AddKey(0.1f, 0);
                _xShiftOverLength.AddKey(0.2f, 0);
                _xShiftOverLength.AddKey(1f, 0);
            }
        }

        /// <summary>
        /// False means the next UpdateMesh must reallocate buffers, re-randomize the bends and
        /// upload triangles; LateUpdate animates only while it is true.
        /// </summary>
        bool meshInited;

        /// <summary>
        /// On stop the mesh is rebuilt only if the object was deactivated; an active instance keeps
        /// its shape unless its segment count changes.
        /// </summary>
        public override void Stop() {
            base.Stop();
            if(!gameObject.activeSelf)
                meshInited = false;
        }

        public override void UpdateEffect(VisualEffectParams parameters) {
            base.UpdateEffect(parameters);

            transform.position = parameters.Position;
            transform.rotation = Quaternion.LookRotation((parameters.DestinationPosition - parameters.Position).normalized);

            // Example: _segmentLength 10 and a 95-unit gap give range 95 and segmentCount 9 + 1 =
            // 10; a 5-unit gap is raised to 30, giving 4.
            _currentEffectRange = Mathf.Clamp((parameters.DestinationPosition - parameters.Position).magnitude,
                _segmentLength * 3, _effectMaxRange);
            var segmentCount = (int) Mathf.Max(_currentEffectRange / _segmentLength, 1) + 1;
            if (segmentCount != _segmentCount)
                meshInited = false;
            _segmentCount = segmentCount;

            UpdateMesh(parameters);
        }

        public override void LateUpdate() {
            base.LateUpdate();
            if (meshInited) {
                _frameNum = Mathf.FloorToInt(Time.timeSinceLevelLoad * _spritesAnimFPS);
                UpdateMesh(null);
                // The colour is sampled at the elapsed fraction of the lifetime, 0 at spawn and 1
                // when it runs out.
                GetComponent<MeshRenderer>().material.SetColor("_Color", _colorOverLifetime.Evaluate(1-_currentTimeToLive/_timeToLive));
            }
        }

        /// <summary>
        /// Scrolls u over time, repeats the texture _textureTileCount times, keeps the fractional
        /// part and maps it into the current frame; v maps straight into the frame. Example: u 0.3
        /// with no scroll and 2 tiles gives 0.6, so a 0.25-wide frame starting at u 0.5 yields
        /// 0.65.
        /// </summary>
        Vector2 ClampUVToFrame(Vector2 uv) {
            var tiledUV = (uv.x + Time.time * _animUVScrollTimeScale) * _textureTileCount;
            return new Vector2((tiledUV - Mathf.Floor(tiledUV)) * _currentFrameUV.z + _currentFrameUV.x,
                uv.y * _currentFrameUV.w + _currentFrameUV.y);
        }

        void UpdateMesh(VisualEffectParams parameters) {
            if (!meshInited) {
                InitCurves();
                var effectLength01 = _currentEffectRange / _effectMaxRange;
                _heightOverLength.MoveKey(1,
                    new Keyframe(Random.Range(0.11f, 0.39f), Random.Range(_minHeight, _maxHeight) * effectLength01, 0,
                        0));
                _heightOverLength.MoveKey(2,
                    new Keyframe(Random.Range(0.61f, 0.89f), Random.Range(_minHeight, _maxHeight) * effectLength01, 0,
                        0));

                _xShiftOverLength.MoveKey(1,
                    new Keyframe(Random.Range(0.11f, 0.39f), Random.Range(-_maxXShift, _maxXShift) * effectLength01, 0,
                        0));
                _xShiftOverLength.MoveKey(2,
                    new Keyframe(Random.Range(0.61f, 0.89f), Random.Range(-_maxXShift, _maxXShift) * effectLength01, 0,
                        0));

                // There are segmentCount + 1 cross-sections with four vertices each: a left/right
                // pair and a down/up pair, forming two crossed ribbons. Each segment needs two
                // quads, which is 12 indices.
                _vertices = new Vector3[(_segmentCount * 2 + 2) * 2];
                _uv = new Vector2[(_segmentCount * 2 + 2) * 2];
                _indices = new int[_segmentCount * 3 * 2 * 2];
                _energyMesh = new Mesh();
                GetComponent<MeshFilter>().mesh = _energyMesh;
                _energyMesh.MarkDynamic();
                _energyMesh.Clear();
            }

            // The frame column is the start column plus frame times step, wrapped by the column
            // count: 4 columns, start 1, step 1 and frame 6 give (1 + 6 % 4) / 4 = 0.75.
            _currentFrameUV = new Vector4(
                (_spritesStartPosX + ((_frameNum * _spritesAnimShiftX) % _spritesCountX)) / (float) _spritesCountX,
                (_spritesStartPosY + ((_frameNum * _spritesAnimShiftY) % _spritesCountY)) / (float) _spritesCountY,
                1f / _spritesCountX,
                1f / _spritesCountY);
            // Index -1 writes the first cross-section at the origin with no triangles; each later
            // call writes one cross-section plus the quads linking it to the previous one.
            for (int i = -1; i < _segmentCount; i++) {
                UpdateSegment(i, _segmentCount);
            }

            _energyMesh.vertices = _vertices;

            _energyMesh.uv = _uv;

            // Topology depends only on the segment count, so triangles are uploaded only on a
            // rebuild; animation frames update just vertices and UVs.
            if (!meshInited) {
                _energyMesh.triangles = _indices;
            }

            meshInited = true;
        }

        void UpdateSegment(int segIndex, int segmentCount) {
            float segT = (segIndex + 1f) / segmentCount;

            var localSizeMultiplier = _sizeOverLength.Evaluate(segT);
            var segmentPosition = new Vector3(
                _xShiftOverLength.Evaluate(segT) * localSizeMultiplier,
                _heightOverLength.Evaluate(segT) * _currentEffectRange,
                (segIndex + 1) * _segmentLength);
            // The build pass adds no jitter; later passes offset each cross-section randomly, with
            // forward jitter limited to a tenth of a segment.
            if (meshInited) {
                segmentPosition += new Vector3(Random.Range(-_animShift, _animShift) * localSizeMultiplier,
                    Random.Range(-_animShift, _animShift) * localSizeMultiplier,
                    Random.Range(-_animShift, _animShift) * _segmentLength * 0.1f);
            }

            _vertices[4 * (segIndex+1)]     = segmentPosition - Vector3.right * localSizeMultiplier;
            _vertices[4 * (segIndex+1) + 1] = segmentPosition + Vector3.right * localSizeMultiplier;

            _uv[4 * (segIndex+1)] = ClampUVToFrame(new Vector2((segIndex + 1f) / segmentCount, 0));
            _uv[4 * (segIndex+1) + 1] = ClampUVToFrame(new Vector2((segIndex + 1f) / segmentCount, 1));

            _vertices[4 * (segIndex+1) + 2] = segmentPosition - Vector3.up * localSizeMultiplier;
            _vertices[4 * (segIndex+1) + 3] = segmentPosition + Vector3.up * localSizeMultiplier;

            _uv[4 * (segIndex+1) + 2] = ClampUVToFrame(new Vector2((segIndex + 1f) / segmentCount, 0));
            _uv[4 * (segIndex+1) + 3] = ClampUVToFrame(new Vector2((segIndex + 1f) / segmentCount, 1));

            // Horizontal ribbon quad between the previous cross-section's left/right vertices and
            // this one's, as two triangles; the next six entries do the same for the vertical
            // ribbon.
            if (segIndex >= 0) {
                _indices[segIndex * 6 * 2]     = segIndex * 4 + 0;
                _indices[segIndex * 6 * 2 + 1] = segIndex * 4 + 1;
                _indices[segIndex * 6 * 2 + 2] = (segIndex + 1) * 4 + 0;
                _indices[segIndex * 6 * 2 + 3] = segIndex * 4 + 1;
                _indices[segIndex * 6 * 2 + 4] = (segIndex + 1) * 4 + 1;
                _indices[segIndex * 6 * 2 + 5] = (segIndex + 1) * 4 + 0;

                _indices[segIndex * 6 * 2 + 6] = segIndex * 4 + 2;
                _indices[segIndex * 6 * 2 + 7] = segIndex * 4 + 3;
                _indices[segIndex * 6 * 2 + 8] = (segIndex + 1) * 4 + 2;
                _indices[segIndex * 6 * 2 + 9] = segIndex * 4 + 3;
                _indices[segIndex * 6 * 2 + 10] = (segIndex + 1) * 4 + 3;
                _indices[segIndex * 6 * 2 + 11] = (segIndex + 1) * 4 + 2;
            }
        }
    }
}
