/*
 * Decides once, in Start, whether its GameObject stays active by comparing the GameData integer
 * under gameDataLink with number, using showIf.
 */
using System;
using UnityEngine;

public enum GameDataVisibleOperand{Equals, LessThan, GreaterThan}

[Serializable]	
[AddComponentMenu("LanbeZo/GUI/Game Data Visible")]
public class GameDataShow : MonoBehaviour {
    public string gameDataLink;
    public GameDataVisibleOperand showIf;
    public int number;
	
    public GameDataShow() {
        showIf = GameDataVisibleOperand.Equals;
    }

    public void Start() {
        // The object is switched off first and back on only when the comparison holds; e.g. with
        // LessThan and number 3, a stored 2 shows it and a stored 3 hides it.
        gameObject.SetActive(false);
	
        switch(showIf)
        {
            case GameDataVisibleOperand.Equals: // equals
                if (GameData.GetInt(gameDataLink) == number) 
                    gameObject.SetActive(true);
                break;
		
            case GameDataVisibleOperand.LessThan: // less than
                if (GameData.GetInt(gameDataLink) < number) 
                    gameObject.SetActive(true);
                break;
		
            case GameDataVisibleOperand.GreaterThan: // greater than
                if (GameData.GetInt(gameDataLink) > number) 
                    gameObject.SetActive(true);
                break;
        }
    }
	
    public void Main() { 

    }
}
