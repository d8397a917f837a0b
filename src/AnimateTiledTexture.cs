using UnityEngine;

public class AnimateTiledTexture : MonoBehaviour
{
	public int colCount = 4;
	public int rowCount = 4;
	
	public int rowNumber = 0;
	public int colNumber = 0;
	public int totalCells = 4;
	public int fps = 10;
	Vector2 offset;
	public bool		Loop;
	bool	EndOfFrame;
	
	void Update ()
	{
		// Calculates the index of the current frame
		if (!EndOfFrame) {
			SetSpriteAnimation (colCount, rowCount, rowNumber, colNumber, totalCells, fps);
		}
	}
	
	void SetSpriteAnimation (int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
	{ 
		// Frame comes from global time, so all instances run in step and a reset does not restart
		// from cell zero.
		int index = (int)(Time.time * fps); 
		// Repeat when exhausting all cells
		index %= totalCells; 
	
		// Reaching the last cell stops a non-looping animation; it then holds whatever offset was
		// last set.
		if (index >= totalCells-1) {
			if (!Loop)
				EndOfFrame = true;
		}
	
		// Size of every cell
		float sizeX = 1.0f / colCount;
		float sizeY = 1.0f / rowCount;
		Vector2 size = new Vector2 (sizeX, sizeY); 
	
		// split into horizontal and vertical index
		var uIndex = index % colCount; 
		var vIndex = index / colCount; 
 
		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		float offsetX = (uIndex + colNumber) * size.x; 
		// With rowCount 4, row zero starts at v 0.75 and row three at 0, since v counts up from
		// the bottom.
		float offsetY = (1.0f - size.y) - (vIndex + rowNumber) * size.y; 
		Vector2 offset = new Vector2 (offsetX, offsetY); 
	
		// Reading material makes a per-renderer copy, so other objects sharing the material are
		// not changed.
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", offset);
		GetComponent<Renderer>().material.SetTextureScale ("_MainTex", size);
	}
	
	/// <summary>
	/// Call this to let a stopped non-looping animation play again.
	/// </summary>
	public void ResetFrames ()
	{
		EndOfFrame = false;
	}
}
