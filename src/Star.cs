/*
 * Holds one stage's star sprites, which Mission.OpenList colours white up to the stars earned.
 */
using UnityEngine;

[System.Serializable]
public class Star {
	public UISprite[] stars;
}
