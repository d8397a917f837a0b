/*
 * Turns the trigger volumes that MainCoddy's collider meets into game events on the GameFlow
 * object found by name. An active electro block (on entry or while overlapping) or another robot
 * (on entry) stops MainCoddy, plays its collision animation, sets its collision flag and reports
 * its local position to GameFlow. Door panels are pulled down on entry and released on exit,
 * passing the door's name to GameFlow each time, but only while the flow is in Start. A bridge
 * block is marked on entry and opened on the matching exit.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour 
{
	public GameObject MainCoddy;
	/// <summary>
	/// Set only in Start, and only if the Coddy component on MainCoddy is enabled at that moment;
	/// every trigger handler reads it without a check.
	/// </summary>
	private GameFlow MainFlow;

	void Start()
	{
		if (MainCoddy.GetComponent<Coddy>().enabled == true)
		{
		MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();
		}
		else
		{
		 //Do nothing	
		}
	}


	/// <summary>
	/// Runs on every physics step while the colliders overlap, so an electro block that switches on
	/// after the robot is already on it still counts; the Error-state test stops the collision from
	/// being reported again once the flow is in Error.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.tag == "ElectroBlock")
		{
			if(other.gameObject.GetComponent<ElectroBlock>().ElectroActive == true && MainFlow.GameFlowState!=GameFlow.GameFlowStates.Error)
			{
			MainCoddy.GetComponent<Coddy>().StopAllAction();
			MainCoddy.GetComponent<Animator>().Play("Collision",0);
			MainCoddy.GetComponent<Coddy>().CoddyCollision = true;
			MainFlow.COLLISSION_ERROR(MainCoddy.transform.localPosition);
			}
			else
			{
			 //Do nothing	
			}
		}
		else
		{
		 // Do nothing	
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.tag == "BridgeBlock")
		{
			other.gameObject.GetComponent<BridgeBlock>().BridgeEnter = true;
		}
		else
		{
		// Do nothing
		}

		if(other.gameObject.tag == "Coddy")
		{   
			// Sets the collision flag on both robots, reaching the other robot's Coddy through
			// that robot's own CollisionDetector; unlike the electro case, there is no flow-state
			// test before reporting.
			other.GetComponent<CollisionDetector>().MainCoddy.GetComponent<Coddy>().CoddyCollision = true;
			MainCoddy.GetComponent<Coddy>().StopAllAction();
			MainCoddy.GetComponent<Animator>().Play("Collision",0);
			MainCoddy.GetComponent<Coddy>().CoddyCollision = true;
			MainCoddy.GetComponent<Coddy>().RaiseActionPictureError();	
			MainFlow.COLLISSION_ERROR(MainCoddy.transform.localPosition);
		}
		else
		{
		 // Do nothing	
		}
		if(other.gameObject.tag == "ElectroBlock")
		{
			if(other.gameObject.GetComponent<ElectroBlock>().ElectroActive == true && MainFlow.GameFlowState!=GameFlow.GameFlowStates.Error)
			{
			MainCoddy.GetComponent<Coddy>().StopAllAction();
			MainCoddy.GetComponent<Animator>().Play("Collision",0);
			MainCoddy.GetComponent<Coddy>().CoddyCollision = true;
			MainFlow.COLLISSION_ERROR(MainCoddy.transform.localPosition);
			}
			else
			{
			 //Do nothing	
			}
		}
		else
		{
		 // Do nothing	
		}
		if(other.gameObject.tag == "BlueDoorPanel")
		{
			// Entry sets PullDown true and exit sets it false, and both pass the same door name to
			// ActivateDoorPanel, so GameFlow gets one call when the robot steps on the panel and
			// one when it leaves.
			if(MainFlow.GameFlowState == GameFlow.GameFlowStates.Start)
			{
			other.gameObject.GetComponent<Animator>().SetBool("PullDown",true);
			MainFlow.ActivateDoorPanel("BlueDoor",MainCoddy);
			}
			else
			{
			 // Do nothing	
			}
		}
		if(other.gameObject.tag == "RedDoorPanel")
		{
			if(MainFlow.GameFlowState == GameFlow.GameFlowStates.Start)
			{
			other.gameObject.GetComponent<Animator>().SetBool("PullDown",true);
			MainFlow.ActivateDoorPanel("RedDoor",MainCoddy);
			}
			else
			{
			 // Do nothing	
			}
		}
		if(other.gameObject.tag == "GreenDoorPanel")
		{
			if(MainFlow.GameFlowState == GameFlow.GameFlowStates.Start)
			{
			other.gameObject.GetComponent<Animator>().SetBool("PullDown",true);
			MainFlow.ActivateDoorPanel("GreenDoor",MainCoddy);
			}
			else
			{
			 // Do nothing	
			}
		}
	}

	void OnTriggerExit(Collider other) 
	{
		if(other.gameObject.tag == "BridgeBlock")
		{
			// Acts only on a bridge the robot entered earlier, and the sound and map write are
			// skipped while BridgeOpen is already true.
			if(other.gameObject.GetComponent<BridgeBlock>().BridgeEnter == true && other.gameObject.GetComponent<Animator>().GetBool("BridgeOpen") == false)
			{
				other.gameObject.GetComponent<Animator>().SetBool("BridgeOpen",true);
                if (ResourcesCache.SoundOn)
                {
                    MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.OpenBridge);
                }
				MainFlow.CurrentLevel.Map[other.gameObject.GetComponent<GameBlock>().BlockCoords.i,other.gameObject.GetComponent<GameBlock>().BlockCoords.j,other.gameObject.GetComponent<GameBlock>().BlockCoords.k] = -2;
			}
		}
		else
		{
		 // Do nothing	
		}
		if(other.gameObject.tag == "BlueDoorPanel")
		{
			if(MainFlow.GameFlowState == GameFlow.GameFlowStates.Start)
			{
			other.gameObject.GetComponent<Animator>().SetBool("PullDown",false);
			MainFlow.ActivateDoorPanel("BlueDoor",MainCoddy);
			}
			else
			{
			 // Do nothing	
			}
		}
		if(other.gameObject.tag == "RedDoorPanel")
		{
			if(MainFlow.GameFlowState == GameFlow.GameFlowStates.Start)
			{
			other.gameObject.GetComponent<Animator>().SetBool("PullDown",false);
			MainFlow.ActivateDoorPanel("RedDoor",MainCoddy);
			}
			else
			{
			 // Do nothing	
			}
		}
		if(other.gameObject.tag == "GreenDoorPanel")
		{
			if(MainFlow.GameFlowState == GameFlow.GameFlowStates.Start)
			{
			other.gameObject.GetComponent<Animator>().SetBool("PullDown",false);
			MainFlow.ActivateDoorPanel("GreenDoor",MainCoddy);
			}
			else
			{
			 // Do nothing	
			}
		}
	}
}
