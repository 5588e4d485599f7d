// Stand-in for the Unity engine's NavMeshPath (UnityEngine.AI): the corners of a computed path.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        private Vector3[] _corners = new Vector3[0];

        public int GetCornersNonAlloc(Vector3[] results)
        {
            var count = System.Math.Min(results.Length, _corners.Length);
            System.Array.Copy(_corners, results, count);
            return count;
        }

        internal void SetStraight(Vector3 start, Vector3 end)
        {
            _corners = new[] { start, end };
        }
    }
}
