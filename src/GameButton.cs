/*
 * On Released, plays clip 0 of the Sound found in Start at the button's position, if there is one,
 * then hands command and parameters unchanged to PressGameButton.PressGame.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("LanbeZo/GUI/Game Button")]
public class GameButton : MonoBehaviour {
    public string command;	// AddAbility
    public string parameters;	// "Throw" or "eggs|25" or "lives|1"
	
    private Sound sound;
    private GameButton script;
	
    public void Start() {
        script = this;
        sound = (Sound)GetComponent(typeof(Sound));
	}
	
	
	public void Released() 
    {
        if(sound != null)
		    sound.PlaySound(0, transform.position);
        PressGameButton.PressGame(command, parameters);
	}
	
    public void Main() { 

    }
}
