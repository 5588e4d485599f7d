/*
 * A UI Graphic that builds an empty mesh, so it occupies a rect without drawing; its dirty
 * overrides only run registered callbacks rather than scheduling a canvas rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FullMetalMonsters.UI
{
	[AddComponentMenu("UI/Null Graphic", 100)]
	public class NullGraphics : Graphic
	{
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}

		public override void SetVerticesDirty()
		{
			if (!this.IsActive())
			{
				return;
			}
			if (this.m_OnDirtyVertsCallback != null)
			{
				this.m_OnDirtyVertsCallback();
			}
		}

		public override void SetMaterialDirty()
		{
			if (!this.IsActive())
			{
				return;
			}
			if (this.m_OnDirtyMaterialCallback != null)
			{
				this.m_OnDirtyMaterialCallback();
			}
		}
	}
}
