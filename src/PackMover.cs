/*
 * Lets the pack strip be dragged sideways. A press on this object's collider (layer 11) starts
 * panning, and pointer x movement accumulates into a target position. Each frame, MoveSlider eases
 * PackContent toward that target. On release, or whenever not panning, SetMovieTowards snaps the
 * target to MinX or MaxX once either bound is reached. PackSelect reads IsMove to cancel clicks
 * made during a drag.
 */
using UnityEngine;

public class PackMover : MonoBehaviour 
{
	float MinX = -800;//минимальное значение X локального сдвижения пакетов
	float MaxX = -270;//локальная позиция сдвигания пакетов
	/// <summary>
	/// Dragging can overshoot each bound by this much before MoveSlider clamps, giving a range of
	/// -1000 to -70.
	/// </summary>
	float XOffset = 200;//сдвиг доп. к основному, отменяется во время прилипания пакетов
	
	bool _Panning = false;
	Vector3 StartMovePoint;
	Vector3 EndMovePoint;
	bool MovieTowardsCamera;
	float MovingVectorDistance;
	Vector2 NewSliderPosition;
	
	public RectTransform PackContent;
	public MainScreenInterface InterfaceController;
	public bool IsMove = false;

	// Use this for initialization
	void Start () 
	{
		// Sizes the collider to the RectTransform so the whole strip area accepts drags.
		GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<RectTransform>().rect.width, GetComponent<RectTransform>().rect.height);
		NewSliderPosition = PackContent.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			if((_Panning == false)&&(InterfaceController.IsPaused == false))
			{
				Vector3 First_Position = InterfaceController.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
				StartMovePoint = new Vector2 (First_Position.x, 0);
				
				int layerMask = 1 << 11;//обзёрвать коллиайдером только интерфейс
				Collider2D hitObject = Physics2D.OverlapPoint(StartMovePoint, layerMask);
				if((hitObject)&&(hitObject.GetComponent<Collider2D>().gameObject == gameObject))
				{
					_Panning = true;
					MovieTowardsCamera = false;
				}
			}
		}
		
		
		// While panning, the content follows the pointer's x, in its own local units.
		if(_Panning == true)
		{
			Vector3 Current_Position = InterfaceController.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
			EndMovePoint = new Vector2 (Current_Position.x, 0);
			if(EndMovePoint.x != StartMovePoint.x)
			{
				// Dividing by the parent's world scale converts the world-space delta into
				// PackContent's local units.
				NewSliderPosition.x += (EndMovePoint.x - StartMovePoint.x) / PackContent.parent.lossyScale.x;
				StartMovePoint = EndMovePoint;
				IsMove = true;
				MovieTowardsCamera = true;
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			SetMovieTowards();
		}
		
		if(_Panning == false)
		{
			SetMovieTowards();
		}
		
		if(MovieTowardsCamera == true) MoveSlider(PackContent.localPosition);
	}
	
	void SetMovieTowards()
	{
		_Panning = false;
		
		if((NewSliderPosition.x <= MinX)||(PackContent.localPosition.x <= MinX))
		{
			NewSliderPosition.x = MinX;
			MovieTowardsCamera = true;
		}
		else
		{
			if((NewSliderPosition.x >= MaxX)||(PackContent.localPosition.x >= MaxX))
			{
				NewSliderPosition.x = MaxX;
				MovieTowardsCamera = true;
			}
			else
			{
				// Within bounds, sliding continues only if the last step still had more than 0.1
				// units left.
				if(MovingVectorDistance > 0.1f)
				{
					MovieTowardsCamera = true;
				}
			}
		}
	}
	
	void MoveSlider(Vector2 OldSliderPosition)
	{
		if(NewSliderPosition.x <= (MinX - XOffset))
		{
			NewSliderPosition.x = MinX - XOffset;
		}
		
		if(NewSliderPosition.x >= (MaxX + XOffset))
		{
			NewSliderPosition.x = MaxX + XOffset;
		}
		
		MovingVectorDistance = Vector2.Distance(OldSliderPosition,NewSliderPosition);
		// The step is 6 × remaining distance × smoothDeltaTime, which eases the motion out: with
		// 300 units left at 1/60 s, the step is 30 units.
		PackContent.localPosition = Vector2.MoveTowards(OldSliderPosition, NewSliderPosition, Time.smoothDeltaTime*6*MovingVectorDistance);
		
		// Within 0.001 units the motion stops and IsMove clears, so packs accept clicks again.
		if(Vector3.Distance(PackContent.localPosition, NewSliderPosition) < 0.001f)
		{
			IsMove = false;
			MovieTowardsCamera = false;
		}
	}
}
