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
		// Setting the same count again does not restart the shrink-and-grow pulse.
		if (this.CountText.text != Value.ToString())
		{
			this.ButtonState = ButtonStates.StartResize;
			this.CountText.text = Value.ToString();
		}
	}

	private void Update()
	{
		if (this.ButtonState == ButtonStates.StartResize)
		{
			Vector3 localScale = base.transform.localScale;
			Vector3 vector = new Vector3(0.5f, 0.5f, 0.5f);
			base.transform.localScale = Vector3.MoveTowards(localScale, vector, Time.deltaTime * 10f);
			// Distance is checked on the scale before this frame's move, so the state advances one
			// frame after the target is reached. At 10 units per second, shrinking from 1 to 0.5
			// takes about 0.05 seconds.
			if (Vector3.Distance(localScale, vector) <= 0.001f)
			{
				this.ButtonState = ButtonStates.EndResize;
			}
		}
		// Not an else, so the grow phase can begin in the same frame the shrink phase ends.
		if (this.ButtonState == ButtonStates.EndResize)
		{
			Vector3 localScale2 = base.transform.localScale;
			Vector3 vector2 = new Vector3(1f, 1f, 1f);
			base.transform.localScale = Vector3.MoveTowards(localScale2, vector2, Time.deltaTime * 10f);
			if (Vector3.Distance(localScale2, vector2) <= 0.001f)
			{
				this.ButtonState = ButtonStates.Normal;
			}
		}
	}
}
