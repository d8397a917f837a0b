/*
 * Animates one map block through its states. A Created block starts at a tenth of full size and
 * grows each frame until it becomes Normal. StartDropDown unparents the block and switches it to
 * DropDown, where LateUpdate lowers it each frame and destroys it below -44.
 */
using UnityEngine;

public class GameBlock : MonoBehaviour {

    public enum BlockStates
    {
        Created,
        Normal,
        DropDown
    }

    public BlockStates BlockState;

    public MapCoords BlockCoords;
    public int BlockType;
    public int i;
    public int j;
    public int k;

    // Use this for initialization
    void Start () {

        if (BlockState == BlockStates.Created)
        {
            gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        }
	}

    public void StartDropDown()
    {
        // With no parent, localPosition in LateUpdate is a world position, so the fall no longer
        // follows the old parent.
        gameObject.transform.parent = null;
        BlockState = BlockStates.DropDown;
    }

    // Update is called once per frame
    void Update () {
        if (BlockState == BlockStates.Created)
        {
            Vector3 currentScale = gameObject.transform.localScale;
            Vector3 endScale = new Vector3(1f, 1f, 1f);

            // The block grows 7 units per second, scaled by AnimatorSpeed. At speed 1, growing
            // from 0.1 to 1 takes about 0.13 seconds.
            gameObject.transform.localScale = Vector3.MoveTowards(currentScale, endScale, Time.smoothDeltaTime * 7f * ResourcesCache.AnimatorSpeed);

            if (gameObject.transform.localScale.x >= 1f)
            {
                gameObject.transform.localScale = endScale;
                BlockState = BlockStates.Normal;
            }       
        }
	}

    void LateUpdate()
    {
        if (BlockState == BlockStates.DropDown)
        {
            Vector3 currentPosition = gameObject.transform.localPosition;
            // The drop is a fixed step per frame with no deltaTime. Starting from y 0, the block
            // passes -44 after 23 frames.
            currentPosition.y -= 2f;

            gameObject.transform.localPosition = currentPosition;

            if (gameObject.transform.localPosition.y < -44f)
            {
                Destroy(gameObject);
            }
        }
    }
}
