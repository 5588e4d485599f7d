/*
 * Serializable set of renderer quality flags plus a render scale that defaults to 1, held as a
 * QualityProperty.
 */
using System;

namespace FullMetalMonsters.Quality
{
    [Serializable]
    public class LightWeightRendererQualities : QualityProperty
    {
        public bool VertexLighting;
        public bool DepthTexture;
        public bool SoftParticles;
        public bool OpaqueTexture;
        public bool Hdr;
        public bool DynamicBatching;
        public float RenderScale = 1f;
        public bool DirectionalShadows;
        public bool LocalShadows;
        public override void Apply()
        {
             
        }
    }
}
