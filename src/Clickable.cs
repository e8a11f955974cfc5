using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Clickable : Graphic
{
	/// <summary>
	/// Leaving vbo empty means nothing is drawn, but the RectTransform still receives raycasts, so
	/// this acts as an invisible click target.
	/// </summary>
	protected override void OnFillVBO(List<UIVertex> vbo){
		// Force no vertices to make the graphic unrenderable.
		// Will still have a RectTransform (for raycasting).
	}
}
