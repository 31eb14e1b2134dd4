/*
 * A selectable menu button. While it holds the highlight, directional taps move the highlight to
 * the linked neighbour. On release it plays its sound, hands itself to PressMenuButton for its
 * command and target, and can restart the target's animations after a delay. Awake puts the button
 * and all its children on the UI layer.
 */
using UnityEngine;

[AddComponentMenu( "LanbeZo/GUI/Menu Button" )]
public class MenuButton : MonoBehaviour
{

	public string command;
	public string parameter;

	public Transform target;
	
	public bool resetTargetAnimations;
	public float resetDelay;

	public Transform up;
	public Transform down;
	public Transform left;
	public Transform right;

	public Transform destinationFirstHighlight;
	
	private ResetUnityAnimations resetAnim;
	private Sound sound;

	public void Awake()
	{
		SetLayerRecursively(gameObject, Layer.UI); // force buttons to be on UI layer
	}

	public void Start () {
		sound = GetComponent<Sound>();
		
		// configure target animation reset
		if (target != null)
		{
			// The reset component exists only when a target was set, which matches the target
			// check in Released.
			resetAnim = gameObject.AddComponent<ResetUnityAnimations>();
			resetAnim.SetTarget(target);
		}
	}

	public void Update () {
		if (Highlight.currentHighlight == transform)
		{
			// Only slot 0 of the tap arrays is read.
			if (InputManager.script.rawInputTapY[0] > 0 && up != null)
				Highlight.SetHighlight(up, false);

			if (InputManager.script.rawInputTapY[0] < 0 && down != null)
				Highlight.SetHighlight(down, false);
				
			if (InputManager.script.rawInputTapX[0] < 0 && left != null)
				Highlight.SetHighlight(left, false);

			if (InputManager.script.rawInputTapX[0] > 0 && right != null)
				Highlight.SetHighlight(right, false);
		}
	}

	public void Released()	{
	
		if (sound != null)
			sound.PlaySound(0, transform.position);
	
		PressMenuButton.PressMenu(this);
		
		if (target != null && resetTargetAnimations)
		{
			// A negative delay is clamped to zero and written back to the field, so it stays zero
			// afterwards.
			if (resetDelay<0)
				resetDelay = 0;
			
			resetAnim.ResetAnimations(resetDelay);
		}
	}

	public void DrawArrow (Vector3 p1, Vector3 p2){
		Gizmos.DrawLine (p1+new Vector3(0,0,-2), p2+new Vector3(0,0,-2));
	}

	/// <summary>
	/// Depth first: sets the layer on the object, then recurses into each child's subtree.
	/// </summary>
	public void SetLayerRecursively(GameObject obj, int newLayer)
	{
	    if (null == obj)
	    {
	        return;
	    }
	    
	    obj.layer = newLayer;
	    
	    foreach (Transform child in obj.transform)
	    {
	        if (null == child)
	        {
	            continue;
	        }
	        SetLayerRecursively(child.gameObject, newLayer);
	    }
	}
}
