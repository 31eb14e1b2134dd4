/*
 * Lets a highlighted slider or level selector respond to digital taps beyond ±0.5. Vertical taps
 * move the highlight. Horizontal taps also move the linked MenuSlider by 0.1 and save it, and send
 * ChangeLevel −1 or +1 to the level select target. Released forwards a tap to that target.
 */
using UnityEngine;

public class MenuSliderControllerForDigitalInput : MonoBehaviour
{
	public Transform up;
	public Transform down;

	public Transform left;
	public Transform right;

	public Transform destinationFirstHighlight;
	
	public MenuSlider menuSlider;
	
	public GameObject levelSelectTarget;

	public void Start () {
	}

	public void Update () {
		if (Highlight.currentHighlight == transform)
		{
			if (InputManager.script.rawInputTapY[0] > 0.5f && up != null)
				Highlight.SetHighlight(up, false);

			if (InputManager.script.rawInputTapY[0] < -0.5f && down != null)
				Highlight.SetHighlight(down, false);
				
			if (InputManager.script.rawInputTapX[0] < -0.5f)
			{
				if (left != null)
					Highlight.SetHighlight(left, false);
				
				OptionChange(-1);
			}

			if (InputManager.script.rawInputTapX[0] > 0.5f)
			{
				if (right != null)
					Highlight.SetHighlight(right, false);
					
				OptionChange(1);
			}
		}
	}

	public void OptionChange(int dir)
	{
		if (menuSlider != null)
		{
			// Clamped to 0..1; for example, 0.95 + 0.1 becomes 1.
			var newValue = Mathf.Clamp01(menuSlider.GetValue() + dir*0.1f);
			menuSlider.SetPosition(newValue);
			menuSlider.ExternalUpdate();
		}
		
		if (levelSelectTarget != null)
		{
			if (dir == -1)
				levelSelectTarget.SendMessage("ChangeLevel", -1, SendMessageOptions.DontRequireReceiver);
	
			if (dir == 1)
				levelSelectTarget.SendMessage("ChangeLevel", 1, SendMessageOptions.DontRequireReceiver);
		}		
	}

	public void Released()
	{
		if (levelSelectTarget != null)
		{
			levelSelectTarget.SendMessage("ExternalTap", levelSelectTarget.transform.position, SendMessageOptions.DontRequireReceiver);
			// Clears slot 0's A tap flag after the tap has been forwarded.
			InputManager.script.rawInputTapA[0] = false;
		}
	}
}
