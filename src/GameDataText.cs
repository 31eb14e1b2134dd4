/*
 * Sets the text of a sibling exSpriteFont from combinedText split on commas. When a LingoSource
 * named lingoSource exists, integer items in range come from it; other items, or all items when no
 * source exists, come from GameData.GetAnyString, joined without separators.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("LanbeZo/GUI/Game Data Text")]
public class GameDataText : MonoBehaviour {
    public string lingoSource;
    public string combinedText;
	
    private LingoSource ls;
    private exSpriteFont font;
	
    public void Start() { 
        Calculate();
    }
	
    public void Calculate(){
        font = (exSpriteFont)GetComponent(typeof(exSpriteFont));
		
        if (font == null)
            return;
        string[] items = combinedText.Split(',');
        string tagline = string.Empty;
        ls = LingoSource.FindLingo(lingoSource);

        // if lingo exists, look inside
        if (ls != null) 
        {
            for (int i=0; i<items.Length; i++) 
            {
                int parsed = 0;
                int localNum = -1;

                if (int.TryParse(items[i], out parsed)) 
                    localNum = parsed;

                // Range is 0 to numItems - 2: with numItems 10, "8" uses ls.Get(8), while "9" or
                // "-1" goes to GetAnyString as text.
                if (localNum > -1 && localNum < LingoSource.numItems - 1) 
                    tagline += ls.Get(localNum);
                else 
                    tagline += GameData.GetAnyString(items[i]);
            }

            font.text = tagline;
        } 
        else // otherwise use game data
        {
            for (int i=0; i<items.Length; i++) 
                tagline += GameData.GetAnyString(items[i]);
            
            font.text = tagline;
        }
    }
	
    public void Main() { 

    }
}
