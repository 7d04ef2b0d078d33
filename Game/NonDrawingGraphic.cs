/*
 * A UI Graphic that draws nothing: dirty calls do nothing and its mesh is emptied.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic {
	
    public override void SetMaterialDirty() { return; }
    public override void SetVerticesDirty() { return; }
 
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
