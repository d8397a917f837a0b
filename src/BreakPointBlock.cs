/*
 * Toggles a breakpoint's animated texture on ChangeTextureObject. Entering enables the
 * AnimateTiledTexture. Resetting disables it, rewinds its frames and pins the material to one
 * fixed tile of the sheet.
 */
using UnityEngine;

public class BreakPointBlock : MonoBehaviour {

    public GameObject ChangeTextureObject;
    public bool EnteringBreakPoint;

    public void SetEnterBreakPoint()
    {
        EnteringBreakPoint = true;
        ChangeTextureObject.GetComponent<AnimateTiledTexture>().enabled = true;
    }

    public void ResetBreakPoint()
    {
        EnteringBreakPoint = false;
        ChangeTextureObject.GetComponent<AnimateTiledTexture>().enabled = false;
        ChangeTextureObject.GetComponent<AnimateTiledTexture>().ResetFrames();

        // A scale of 0.25 by 0.5 shows one tile of a four-column, two-row sheet, and offset (0,
        // 0.5) selects the first column of the upper row.
        Vector2 TileScale = new Vector2(0.25f, 0.5f);
        Vector2 TileOffset = new Vector2(0.0f, 0.5f);

        ChangeTextureObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", TileOffset);
        ChangeTextureObject.GetComponent<Renderer>().material.SetTextureScale("_MainTex", TileScale);
    }

}
