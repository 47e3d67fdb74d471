/*
 * Rescales this GUITexture object's transform when the screen's aspect ratio differs from the one
 * chosen for the editor layout. Only exact 3:2 (960 by 640) and 4:3 (960 by 720) screens are
 * recognised. The work happens once in Awake, and isAspectRatioSameWithEditor reports the device
 * type found then.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class SetupScale : MonoBehaviour
{
    public enum ScaleModeExtended
    {
        NAN = 0, ScaleToFit, ScaleToFill
    }
    public enum AspectRatioExtended
    {
        NAN = 0,// Custom
        iPhones, // 2/3 , Width/Height
        iPad  // 3/4 , Width/Height
    }

    // Scaling mode
    public ScaleModeExtended scalingMode = ScaleModeExtended.ScaleToFit;
    public AspectRatioExtended aspectRatioTypeInEditorMode;
    private AspectRatioExtended aspectRatioTypeInCurrentDevice = AspectRatioExtended.NAN;

    // Awake
    public void Awake()
    {
        // Both settings must be chosen for scaling to run. A NAN scaling mode skips it silently,
        // while a NAN editor ratio logs an error.
        if (aspectRatioTypeInEditorMode != AspectRatioExtended.NAN)
        {
            if (scalingMode != ScaleModeExtended.NAN)
            {
                 scaleTheTextureWithScreen();
            }
        }
        else
        {
            Debug.LogError("Current Aspect Ratio should be set to use scaling!");
        }
    }

    // Check whether aspect ratios are the same among devices or not.
    public bool isAspectRatioSameWithEditor()
    {
            // The device type is set only by scaleTheTextureWithScreen, so before that runs it is
            // NAN.
            return aspectRatioTypeInEditorMode == aspectRatioTypeInCurrentDevice;
    }
    
    // Scale the texture
    public void scaleTheTextureWithScreen()
    {
            float screenRatio = (float)Screen.width / Screen.height;
            // The texture's current width-to-height scale, used to carry its existing proportions
            // into the new scale.
            float ratioLocal = transform.localScale.x/transform.localScale.y; 
            
            float targetAspectRatio = 0f;
            switch (aspectRatioTypeInEditorMode)
            {
                case AspectRatioExtended.iPhones:
                targetAspectRatio = 960f / 640f;
                    break;
                case AspectRatioExtended.iPad:
                targetAspectRatio = 960f/ 720f;
                    break;
                default:
                targetAspectRatio = -1f;
                    break;
            }


            aspectRatioTypeInCurrentDevice = AspectRatioExtended.NAN;
                 // Exact float comparison. A 1024 by 768 screen gives the same float as 960f /
                 // 720f and is detected as iPad, but any ratio that is not exactly 3:2 or 4:3
                 // stays NAN and disables scaling.
                 if (screenRatio == 960f / 640f)
                {
                    aspectRatioTypeInCurrentDevice = AspectRatioExtended.iPhones;
                } 
                else if (screenRatio == 960f / 720f)
                {
                  aspectRatioTypeInCurrentDevice = AspectRatioExtended.iPad;
                }
                
                Debug.Log("Aspect Ratio Type Current Device : " + aspectRatioTypeInCurrentDevice);

            if (aspectRatioTypeInEditorMode != aspectRatioTypeInCurrentDevice &&
                aspectRatioTypeInEditorMode != AspectRatioExtended.NAN &&
                aspectRatioTypeInCurrentDevice != AspectRatioExtended.NAN)
            {
                // With only two known types, this branch is reached only for an iPhones layout on
                // an iPad screen (1.5 > 1.333). The opposite pairing leaves the scale untouched.
                if (targetAspectRatio > screenRatio)
                {
                    switch(scalingMode)
                    {
                        case ScaleModeExtended.ScaleToFit:
                            // Fit keeps x and shrinks y: from a scale of (1, 1, 1), y becomes 1 ×
                            // 1.333 / 1.5 ≈ 0.889.
                            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.x * screenRatio / (targetAspectRatio * ratioLocal), transform.localScale.z);
                            break;
                        case ScaleModeExtended.ScaleToFill:
                            // Fill keeps y and widens x: from (1, 1, 1), x becomes 1 × 1.5 / 1.333
                            // = 1.125.
                            transform.localScale = new Vector3(transform.localScale.y * (targetAspectRatio * ratioLocal) / screenRatio, transform.localScale.y, transform.localScale.z);
                            break;
                        default:
                            break;
                    }
                }
            }
    }
}
