using UnityEngine;

/// <summary>
/// The startGame scene's script: it lets the game scene run and opens it on the chosen level.
/// </summary>
public class StartGame : MonoBehaviour
{
    public int level = 1;

    public void Start()
    {
        GameGUI.globalLevel = level;
        GameGUI.started = true;
        Application.LoadLevel("game");
    }
}
