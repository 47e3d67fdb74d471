/*
 * Handles mouse input on one tile of a pair-matching game. Pressing an open tile shows a hover
 * highlight. Releasing it either selects the tile or, when another tile is already selected,
 * compares their names. A matching pair spawns effects, plays sounds, hides both tiles and
 * triggers the win check, while a mismatch moves the selection. All tiles share GameGUI's static
 * selectedtile and the two highlight objects.
 */
using UnityEngine;

public class TilesScript : MonoBehaviour {


	public int row;
	public int column;
	public int depth;
	public int tile;
	public bool wasClicked = false;
	/// <summary>
	/// Stays true until this tile becomes selected, so Update moves the selection highlight once
	/// instead of every frame.
	/// </summary>
	bool unselected = true;
	
	public string mytag = "";
	public void Start () {
		// Drops the last two characters of the object name, so "x_01" and "x_02" both give "x" and
		// count as a pair.
		mytag = gameObject.name.Substring(0, gameObject.name.Length-2);
	}
	
	// Update is called once per frame
	public void Update () {
		if(GameGUI.selectedtile == gameObject) {
			if(unselected) {
				GameGUI.selectedeffect.transform.position = gameObject.transform.position;
				GameGUI.selectedeffect.transform.active = true;
				unselected = false;
			}
		} else {
			if(!unselected) {
				unselected = true;
			}
		}
	}
	
	public void OnMouseDown() {
		// Clicks are ignored while the Chartboost binding reports a visible impression.
		if(Chartboost.CBBinding.isImpressionVisible()) {return;}
		if(GameGUI.gameGui.isTileOpen(gameObject)) {
			wasClicked = true;
			Activate();
		} else {
			SoundEffect.Play(Sound.sleeping);
			// A tile that is not open cannot be pressed and only gets a sound and an effect.
			Instantiate(GameGUI.gameGui.sleepEffect,gameObject.transform.position,new Quaternion(0,0,0,0));
		}
    }
	
	public void OnMouseUp() {
		if(wasClicked) {
			wasClicked = false;
			// Releasing on the tile that is already selected changes nothing.
			if(GameGUI.selectedtile != gameObject) { //make sure we didnt click the same one
			
				if(GameGUI.selectedtile == null) {
					GameGUI.selectedtile = gameObject;
				} else {
					string othertagname = GameGUI.selectedtile.name.Substring(0, GameGUI.selectedtile.name.Length-2);
					if(mytag.Equals(othertagname)) {
						GameGUI.selectedeffect.transform.active = false;
						GameGUI.selectedeffect2.transform.active = false;
						Vector3 pos1 = GameGUI.selectedtile.transform.position;
						Vector3 pos2 = gameObject.transform.position;
						// Each keyword check is a separate if, so a tag containing several
						// keywords triggers each of them.
						if(mytag.IndexOf("bamboo")>0) {
							Instantiate(GameGUI.gameGui.bambooEffect,pos1,new Quaternion(0,0,0,0));
							Instantiate(GameGUI.gameGui.bambooEffect,pos2,new Quaternion(0,0,0,0));
							SoundEffect.Play(Sound.bamboo);
						}
						if(mytag.IndexOf("dragons")>0) {
							Instantiate(GameGUI.gameGui.dragonEffect,pos1,new Quaternion(0,0,0,0));
							Instantiate(GameGUI.gameGui.dragonEffect,pos2,new Quaternion(0,0,0,0));
							if(mytag.IndexOf("dragons_1")>0) { 
								SoundEffect.Play(Sound.reddragon);
							}
							if(mytag.IndexOf("dragons_2")>0) { 
								SoundEffect.Play(Sound.greendragon);
							}
							if(mytag.IndexOf("dragons_3")>0) { 
								SoundEffect.Play(Sound.whitedragon);
							}
						}
						if(mytag.IndexOf("character")>0) {
							Instantiate(GameGUI.gameGui.characterEffect,pos1,new Quaternion(0,0,0,0));
							Instantiate(GameGUI.gameGui.characterEffect,pos2,new Quaternion(0,0,0,0));
							SoundEffect.Play(Sound.character);
						}
						if(mytag.IndexOf("circle")>0) {
							Instantiate(GameGUI.gameGui.circleEffect,pos1,new Quaternion(0,0,0,0));
							Instantiate(GameGUI.gameGui.circleEffect,pos2,new Quaternion(0,0,0,0));
							SoundEffect.Play(Sound.circle);
						}
						GameGUI.selectedtile.renderer.active = false;
						gameObject.renderer.active = false;
						// Clears the selection before the win check, so the next press starts a
						// new pair.
						GameGUI.selectedtile = null;
						GameGUI.gameGui.checkPuzzleTilesWon();
					} else {
						// On a mismatch this tile becomes the selected one, and its Update then
						// moves the selection highlight onto it.
						GameGUI.selectedtile = gameObject;
						SoundEffect.Play(Sound.badtile);
					}
				}
				
			}
		}
		// Runs on every release, so the hover highlight is hidden even when nothing was selected.
		Deactivate();
	}
	
	public void OnMouseEnter() {
		if(wasClicked) {
			Activate();
		}
	}
	
	public void OnMouseExit() {
		if(wasClicked) {
			wasClicked = false;
			Deactivate();
		}
	}
	
	public void Activate() {
		// The selected tile already shows the selection highlight, so it gets no hover highlight.
		if(GameGUI.selectedtile != gameObject) {
			GameGUI.selectedeffect2.transform.position = gameObject.transform.position;
			GameGUI.selectedeffect2.transform.active = true;
		}		
	}
	

	public void Deactivate() {
		GameGUI.selectedeffect2.transform.active = false;
	}
}
