/*
 * One cell in a pack's level grid. MainScreenInterface sets its number, index, saved state and
 * parent, then calls SetAllPictures to choose the icon and the animator flag. A press on any cell
 * that is not locked stores LevelIndex in ResourcesCache and asks the parent to load that level.
 */
using UnityEngine;

public class SelectionLevelCell : MonoBehaviour {
	
	/// <summary>
	/// LevelNumber is the 1-based label and LevelIndex the 0-based position in the pack's progress
	/// list; index 0 shows 1.
	/// </summary>
	public int LevelNumber;
	public int LevelIndex;
	public SpriteRenderer LevelCellContent;//содержимое клетки
	public TextMesh LevelCellText;//текст цифры на клетке
	public int LevelState;//что внутри клетки
	public MainScreenInterface InterfaceParent;
	
	public void SetAllPictures()
	{
		LevelCellText.text = LevelNumber.ToString();
		
		// The number text is set before the switch, so a state outside 0 to 3 changes nothing
		// else.
		switch(LevelState)
		{
		case 0://объявили, что уровень доступен и не содержит других пиктограмм
			LevelCellContent.gameObject.SetActive(false);
			LevelCellText.gameObject.SetActive(true);
			// Only state 0 turns ApplySelect on; every other state turns it off.
			GetComponent<Animator>().SetBool("ApplySelect", true);
			LevelCellText.gameObject.SetActive(true);
			break;
			
		case 1://объявили, что уровень не доступен
			LevelCellContent.gameObject.SetActive(true);
			LevelCellContent.sprite = ResourcesCache.SelectionLevelLock;
			LevelCellText.gameObject.SetActive(false);
			GetComponent<Animator>().SetBool("ApplySelect", false);
			LevelCellText.gameObject.SetActive(false);
			break;
			
		case 2://уровень пройден, лежит звезда
			LevelCellContent.gameObject.SetActive(true);
			LevelCellContent.sprite = ResourcesCache.SelectionLevelStar;
			// Only the star gets a fixed scale, offset and rotation, and the number text stays
			// active next to it.
			LevelCellContent.transform.localScale = new Vector3(0.4674239f, 0.4674239f, 0.4674239f);
			LevelCellContent.transform.localPosition = new Vector3(0.562f, -0.552f, -0.04099981f);
			LevelCellContent.transform.localRotation = Quaternion.Euler(0, 0, 20.24342f);

			GetComponent<Animator>().SetBool("ApplySelect", false);
			LevelCellText.gameObject.SetActive(true);
			break;
			
		case 3://уровень пропущен
			LevelCellContent.gameObject.SetActive(true);
			LevelCellContent.sprite = ResourcesCache.SelectionLevelSkip;
			GetComponent<Animator>().SetBool("ApplySelect", false);
			LevelCellText.gameObject.SetActive(false);
			break;
		}
	}
	
	void Update () 
	{
		// Locked cells (state 1) ignore presses. The check runs on button down rather than
		// release, so a press landing on a cell acts at once.
		if((Input.GetMouseButtonDown(0))&&(LevelState != 1)&&(InterfaceParent.IsPaused == false))//обрабатываем нажатия на разблокированные нами пункты
		{
			
			Vector3 First_Position = InterfaceParent.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
			Vector2 Second_Position = new Vector2 (First_Position.x, First_Position.y);
			Collider2D hitObject = Physics2D.OverlapPoint(Second_Position);
			if((hitObject)&&(hitObject.GetComponent<Collider2D>().gameObject == gameObject))
			{
				// The index must be stored before StartLoadNextScene, which builds the level path
				// from it.
				ResourcesCache.SelectionLevelIndex = LevelIndex;
				
				InterfaceParent.StartLoadNextScene();

				if(ResourcesCache.SoundOn) InterfaceParent.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Click);
			}
		}
	}
	
}
