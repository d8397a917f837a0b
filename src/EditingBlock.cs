/*
 * Turns mouse clicks on one map cell of a level editor into edits. Each frame, a left or right
 * click is raycast from the main camera, and only the instance whose own collider is hit acts.
 * Sender supplies the selected tool code, the level data in CurrentLevel and the create and delete
 * helpers; a left click places and a right click removes. Start markers are spawned here directly,
 * while stars, create blocks and the camera position go through Sender, and any other code edits
 * this cell's column of Map layers.
 */
using UnityEngine;

public class EditingBlock : MonoBehaviour {

	/// <summary>
	/// Grid position of this cell: i and j pick the Map column and k the layer, which the placement
	/// formula below turns into height.
	/// </summary>
	public MapCoords BlockCoords;
	/// <summary>
	/// When this is -1, a left click replaces this object with the selected block; any other value
	/// stacks the new block onto the column instead.
	/// </summary>
	public int BlockType;

	public Editor Sender;

	void Start () {
	
	}
	
	void Update () 
	{
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit Hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out Hit))
			{
				if (Hit.collider.gameObject == this.gameObject)
				{
					// Codes 1000 to 1002, 5000, 6000 and 7000 pick special tools; every other
					// selected value is treated as a block type.
					switch (Sender.SelectedBlock)
					{
					case 1000: CreateBlueCoddy(); break;

					case 1001: CreateRedCoddy(); break;

					case 1002: CreateGreenCoddy(); break;
					
					case 5000: Sender.CreateStar(BlockCoords); break;

					case 6000: Sender.CreateBlockForCreate(BlockCoords); break;

					case 7000: Sender.CreateCameraPos(BlockCoords); break;

					default: ApplyAddChange(); break;
					}
				}
			}
		}

		// The right click mirrors the left-click switch, but removes instead of placing.
		if (Input.GetMouseButtonDown(1))
		{
			RaycastHit Hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out Hit))
			{
				if (Hit.collider.gameObject == this.gameObject)
				{
					switch (Sender.SelectedBlock)
					{
					case 1000: Destroy(GameObject.Find("BlueCoddyStart"));
						Sender.CurrentLevel.BlueCoddy = false;
						break;

					case 1001: Destroy(GameObject.Find("RedCoddyStart"));
						Sender.CurrentLevel.RedCoddy = false;
						break;

					case 1002: Destroy(GameObject.Find("GreenCoddyStart"));
						Sender.CurrentLevel.GreenCoddy = false;
						break;
						
					case 5000: Sender.DeleteStar(BlockCoords); break;

					case 6000: Sender.DeleteBlockForCreate(BlockCoords); break;

					// Removing the camera marker puts the level's camera look values back to fixed
					// defaults.
					case 7000: Destroy(GameObject.Find("CameraStartPos"));
						Sender.CurrentLevel.CameraLookX = 1.96f;
						Sender.CurrentLevel.CameraLookY = 0;
						Sender.CurrentLevel.CameraLookZ = 1.71f;
						break;

					default: ApplyDeleteChange(); break;
					}
				}
			}
		}
	}

	private void CreateBlueCoddy()
	{
		// Only one blue start marker is kept, so any earlier one is removed first; the new copy is
		// named only after Find has run, so it is not the one destroyed.
		Destroy(GameObject.Find ("BlueCoddyStart"));
		
		// Grid to world: 3.5 units per i and j step and 1.8 per k step, plus a 1.7869 lift; for
		// example, cell (2,1,0) with a zero start position lands at (7, 1.7869, 3.5).
		Vector3 CoddyBufPosition = new Vector3(Sender.GeneratedLevelStartPos.x + BlockCoords.i * 3.5f,
		                                       Sender.GeneratedLevelStartPos.y + BlockCoords.k * 1.8f + 1.7869f,
		                                       Sender.GeneratedLevelStartPos.z + BlockCoords.j * 3.5f);
		
		GameObject CreatedCoddy = Instantiate(Sender.BlueCoddyStart, CoddyBufPosition, Quaternion.Euler(0,Sender.CurrentLevel.BlueCoddy_Rotate,0)) as GameObject;
		CreatedCoddy.name = "BlueCoddyStart";
		
		// These are turned off so the placed copy stays still as a marker instead of running its
		// Coddy script or animation.
		CreatedCoddy.GetComponent<Coddy>().enabled = false;
		CreatedCoddy.GetComponent<Animator>().enabled = false;
		
		// The flag and the cell are written to CurrentLevel; a right click clears only the flag.
		Sender.CurrentLevel.BlueCoddy = true;
		Sender.CurrentLevel.BlueCoddyPosition = BlockCoords;
	}

	/// <summary>
	/// Same steps as CreateBlueCoddy, for the red marker and its rotation.
	/// </summary>
	private void CreateRedCoddy()
	{
		Destroy(GameObject.Find ("RedCoddyStart"));
		
		Vector3 CoddyBufPosition = new Vector3(Sender.GeneratedLevelStartPos.x + BlockCoords.i * 3.5f,
		                                       Sender.GeneratedLevelStartPos.y + BlockCoords.k * 1.8f + 1.7869f,
		                                       Sender.GeneratedLevelStartPos.z + BlockCoords.j * 3.5f);
		
		GameObject CreatedCoddy = Instantiate(Sender.RedCoddyStart, CoddyBufPosition, Quaternion.Euler(0,Sender.CurrentLevel.RedCoddy_Rotate,0)) as GameObject;
		CreatedCoddy.name = "RedCoddyStart";
		
		CreatedCoddy.GetComponent<Coddy>().enabled = false;
		CreatedCoddy.GetComponent<Animator>().enabled = false;
		
		Sender.CurrentLevel.RedCoddy = true;
		Sender.CurrentLevel.RedCoddyPosition = BlockCoords;
	}

	/// <summary>
	/// Same steps as CreateBlueCoddy, for the green marker and its rotation.
	/// </summary>
	private void CreateGreenCoddy()
	{
		Destroy(GameObject.Find ("GreenCoddyStart"));
		
		Vector3 CoddyBufPosition = new Vector3(Sender.GeneratedLevelStartPos.x + BlockCoords.i * 3.5f,
		                                       Sender.GeneratedLevelStartPos.y + BlockCoords.k * 1.8f + 1.7869f,
		                                       Sender.GeneratedLevelStartPos.z + BlockCoords.j * 3.5f);
		
		GameObject CreatedCoddy = Instantiate(Sender.GreenCoddyStart, CoddyBufPosition, Quaternion.Euler(0,Sender.CurrentLevel.GreenCoddy_Rotate,0)) as GameObject;
		CreatedCoddy.name = "GreenCoddyStart";
		
		CreatedCoddy.GetComponent<Coddy>().enabled = false;
		CreatedCoddy.GetComponent<Animator>().enabled = false;
		
		Sender.CurrentLevel.GreenCoddy = true;
		Sender.CurrentLevel.GreenCoddyPosition = BlockCoords;
	}

	private void ApplyAddChange()
	{
		// A -1 cell is replaced in place by the selected block, with the old object removed first
		// so the cell holds only one.
		if (BlockType == -1)
		{
			Sender.DeleteBlock(this.gameObject, BlockCoords);
			Sender.CreateBlock(Sender.SelectedBlock, BlockCoords);
			return;
		}

		if (BlockType != -1)
		{
			bool Flag = false;
			int k = -1;
			
			// Otherwise the lowest of the four layers holding -2 gets the block, and Flag keeps
			// the first match, so layers [0,0,-2,-2] give k = 2; if no layer is -2, the click does
			// nothing.
			for (int i = 0; i < 4; i++)
			{
				if ((Sender.CurrentLevel.Map[BlockCoords.i, BlockCoords.j, i] == -2) && (!Flag))
				{
					Flag = true;
					k = i;
				}
			}
			
			if (Flag)
			{
				Sender.CreateBlock(Sender.SelectedBlock, new MapCoords(BlockCoords.i, BlockCoords.j, k));
			}
		}
	}
	
	private void ApplyDeleteChange()
	{
		if (BlockType != -1)
		{
			bool Flag = false;
			int k = 3;
			
			// Scanning down from layer 3, Flag keeps the first layer that is neither -1 nor -2,
			// which is the topmost filled one; layers [0,5,-2,-2] give k = 1.
			for (int i = 3; i >= 0; i--)
			{
				if ((Sender.CurrentLevel.Map[BlockCoords.i, BlockCoords.j, i] != -1)
				    && (Sender.CurrentLevel.Map[BlockCoords.i, BlockCoords.j, i] != -2)
				    && (!Flag))
				{
					Flag = true;
					k = i;
				}
			}
			
			if (Flag)
			{
				Sender.DeleteBlock(Sender.FoundBlockByCoord(new MapCoords(BlockCoords.i, BlockCoords.j, k)), new MapCoords(BlockCoords.i, BlockCoords.j, k));
				
				// Emptying the bottom layer puts a block of type -1 back at layer 0, which a later
				// left click replaces through ApplyAddChange.
				if (k == 0)
					Sender.CreateBlock(-1, new MapCoords(BlockCoords.i, BlockCoords.j, k));
			}
		}
	}
}
