/*
 * Drives a shield shader's five hit slots. Each slot holds, in xyz, the unit direction from the
 * sphere's center to a hit and, in w, a fade value. The slots and the shield center are sent to
 * the material every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShieldFxPlayer : MonoBehaviour
{
    [SerializeField]
    private float _dissolveTime = 0.2f;
    [SerializeField]
    private SphereCollider _collider;

    private Material _mat;
    List<Vector4> _hits = new List<Vector4>();

    
    private void OnEnable()
    {
        _mat = GetComponent<MeshRenderer>().material;
        _hits = new List<Vector4> { Vector4.zero, Vector4.zero, Vector4.zero, Vector4.zero, Vector4.zero };
    }

    
    public void AddHit(Vector3 hitPos)
    {
        var normalizeHit = (hitPos - (transform.position + _collider.center)).normalized;
        for (int i = 0; i < _hits.Count; i++)
        {
            // Only a slot whose fade has gone below zero is free; when none is, the hit is
            // dropped.
            if (_hits[i].w < 0)
            {
                _hits[i] = new Vector4(normalizeHit.x, normalizeHit.y, normalizeHit.z, 1.0f);
                return;
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < _hits.Count; i++)
        {
            if (_hits[i].w >= 0)
            {
                // w falls by deltaTime / _dissolveTime, so with 0.2 seconds a fresh hit at w = 1
                // frees its slot after about 0.2 seconds.
                _hits[i] = new Vector4(_hits[i].x, _hits[i].y, _hits[i].z, _hits[i].w - Time.deltaTime / _dissolveTime);
            }
        }
        
        _mat.SetVectorArray("_hits", _hits);
        _mat.SetVector("_shieldCenter", transform.position);

    }
}
