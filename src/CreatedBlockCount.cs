/*
 * Shows a number on a text mesh and, whenever that number changes, pulses the object's scale down
 * to half and back to full.
 */
using UnityEngine;
public class CreatedBlockCount : MonoBehaviour
{
	public enum ButtonStates
	{
		StartResize,
		EndResize,
		Normal
	}

	public TextMesh CountText;

	public ButtonStates ButtonState = ButtonStates.Normal;

	public void SetCountText(int Value)
	{
		// Only a changed value restarts the pulse, and a change mid-pulse shrinks again from the
		// current scale.
		if (CountText.text != Value.ToString())
		{
			ButtonState = ButtonStates.StartResize;
			CountText.text = Value.ToString();
		}
	}

	private void Update()
	{
		if (ButtonState == ButtonStates.StartResize)
		{
			Vector3 localScale = transform.localScale;
			Vector3 smallScale = new Vector3(0.5f, 0.5f, 0.5f);
			transform.localScale = Vector3.MoveTowards(localScale, smallScale, Time.deltaTime * 10f);
			// The distance is measured before the move, so the state switches one frame after the
			// target is reached.
			if (Vector3.Distance(localScale, smallScale) <= 0.001f)
			{
				ButtonState = ButtonStates.EndResize;
			}
		}
		if (ButtonState == ButtonStates.EndResize)
		{
			Vector3 localScale = transform.localScale;
			Vector3 fullScale = new Vector3(1f, 1f, 1f);
			transform.localScale = Vector3.MoveTowards(localScale, fullScale, Time.deltaTime * 10f);
			if (Vector3.Distance(localScale, fullScale) <= 0.001f)
			{
				ButtonState = ButtonStates.Normal;
			}
		}
	}
}
