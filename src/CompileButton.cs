/*
 * Drives the compile button, which switches the level between running the robots' algorithms and
 * resetting them. Each unpaused left click is mapped through the interface camera to a 2D world
 * point. If the collider at that point belongs to this object and the level is not completed, the
 * current GameFlow state chooses the action. RestartButtonSprite, SetErrorButton and
 * ClickedRelease let other code set the sprite, the state and the Clicked animator flag directly.
 */
using UnityEngine;

public class CompileButton : MonoBehaviour
{
	public GameFlow MainFlow;

public void RestartButtonSprite()
{
 GetComponent<SpriteRenderer>().sprite = ResourcesCache.CompileButton;
 // In the shown code, only this method sets the state back to Init; the click handler's Start and
 // Error cases reset the algorithms but leave the state unchanged.
 MainFlow.GameFlowState = GameFlow.GameFlowStates.Init;
}

void Update()
{
	if(MainFlow.IsPaused == true)
	{
		return;
	}
	else
	{
	 //Do nothing	
	}
     	
    if(MainFlow.LevelIsRestarting == false && Input.GetMouseButtonDown(0))
    {
     Vector3 mousePosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
     Vector2 mousePosition2d = new Vector2(mousePosition.x,mousePosition.y);
     Collider2D hit = Physics2D.OverlapPoint(mousePosition2d);
        
        if (hit && hit.GetComponent<Collider2D>().gameObject == gameObject )
        {            
            if(MainFlow.LevelIsCompleted == false)
            {
            GetComponent<Animator>().SetBool("Clicked",true);
              switch(MainFlow.GameFlowState)
             {
				// The state becomes Start before START_ALGORITHMS runs, so the next click on the
				// button lands in the Start case and resets the run.
				case GameFlow.GameFlowStates.Init:
					GetComponent<SpriteRenderer>().sprite = ResourcesCache.DebugButton;
					MainFlow.GameFlowState = GameFlow.GameFlowStates.Start;
					MainFlow.ResetAllErrorColors();
					MainFlow.MainIncreseTimeButton.ButtonState = IncreseTimeButton.ButtonStates.HideButton;
                    if (ResourcesCache.SoundOn)
                    {
                        MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Compile);
                    }
					MainFlow.CreateCompilationPicture();
					MainFlow.NeedRestart = 0;
					MainFlow.START_ALGORITHMS();
				break;

				case GameFlow.GameFlowStates.Start:
					GetComponent<SpriteRenderer>().sprite = ResourcesCache.CompileButton;
					MainFlow.MainIncreseTimeButton.ButtonState = IncreseTimeButton.ButtonStates.UnHideButton;
                    if (ResourcesCache.SoundOn)
                    {
                        MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Click);
                    }
					MainFlow.RESET_ALGORITHMS();
					if(MainFlow.CompilationAccess != null)
					{
					Destroy(MainFlow.CompilationAccess);
					}
				break;

				// Error is handled exactly like Start: the compile sprite is restored, the time
				// button is shown again, the algorithms are reset and any compilation object is
				// destroyed.
				case GameFlow.GameFlowStates.Error:
					GetComponent<SpriteRenderer>().sprite = ResourcesCache.CompileButton;
					MainFlow.MainIncreseTimeButton.ButtonState = IncreseTimeButton.ButtonStates.UnHideButton;
                    if (ResourcesCache.SoundOn)
                    {
                        MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Click);
                    }
					MainFlow.RESET_ALGORITHMS();
					if(MainFlow.CompilationAccess != null)
					{
					Destroy(MainFlow.CompilationAccess);
					}
				break;
			 
			 }
            }
            else
            {
            //Do nothing
            }
        }
    }   
}       

public void SetErrorButton(Sprite ChangingSprite)
{
GetComponent<Animator>().SetBool("Clicked",true);
GetComponent<SpriteRenderer>().sprite = ChangingSprite;
}

public void ClickedRelease()
{
GetComponent<Animator>().SetBool("Clicked",false);
}
}
