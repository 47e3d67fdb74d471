/*
 * Holds a static snap-view flag and GUI textures; Start and Update do nothing.
 */
using UnityEngine;


public class SnapView : MonoBehaviour
{
    public static bool isSnapView = false;

	public GUISkin guiskin;
	public Texture textureWhiteBack;
	public Texture textureLogo;
	public Texture texturePause;
    

    void Start()
    {
    }

    void Update()
    {

    }
}
