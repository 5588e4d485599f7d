/*
 * Each LateUpdate, replaces the attached camera's projection with an off-center perspective matrix
 * built from the public left, right, top and bottom extents and the camera's clip planes;
 * ExecuteInEditMode makes this run in the editor too.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CustomProjection : MonoBehaviour
{
    public float left = -0.2f;
    public float right = 0.2f;
    public float top = 0.2f;
    public float bottom = -0.2f;
    private void LateUpdate() {
        Camera cam = GetComponent<Camera>();
        Matrix4x4 m = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
        cam.projectionMatrix = m;
    }
    /// <summary>
    /// Builds a glFrustum-style matrix; left must differ from right, bottom from top and near from
    /// far, or a division by zero gives infinities. With the defaults of ±0.2 and a near plane of
    /// 0.3, x = 0.6 / 0.4 = 1.5 and a = 0.
    /// </summary>
    public static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far) {
        float x = 2.0F * near / (right - left);
        float y = 2.0F * near / (top - bottom);
        float a = (right + left) / (right - left);
        float b = (top + bottom) / (top - bottom);
        float c = -(far + near) / (far - near);
        float d = -(2.0F * far * near) / (far - near);
        float e = -1.0F;
        Matrix4x4 m = new Matrix4x4();
        m [0, 0] = x;
        m [0, 1] = 0;
        m [0, 2] = a;
        m [0, 3] = 0;
        m [1, 0] = 0;
        m [1, 1] = y;
        m [1, 2] = b;
        m [1, 3] = 0;
        m [2, 0] = 0;
        m [2, 1] = 0;
        m [2, 2] = c;
        m [2, 3] = d;
        m [3, 0] = 0;
        m [3, 1] = 0;
        // Row 3 puts -z into w, which drives the perspective divide.
        m [3, 2] = e;
        m [3, 3] = 0;
        return m;
    }
}
