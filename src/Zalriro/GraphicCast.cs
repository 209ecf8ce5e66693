/*
 * A UI Graphic that builds an empty mesh, so it draws nothing but still takes part in UI raycasts
 * over its rect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
	public class GraphicCast : Graphic { 
		protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);      
            vh.Clear();
        }
	}
}
