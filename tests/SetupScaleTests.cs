/*
 * Tests that the component rescales its GameObject's local scale on activation to match a target
 * aspect ratio with the screen's, by fit or fill. Each test goes through scaled, which sets the
 * screen size and all fields before activation, then reads the scale straight after.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Aspect = SetupScale.AspectRatioExtended;
using Mode = SetupScale.ScaleModeExtended;

public class SetupScaleTests
{
    // Built inactive, its fields set, then activated, as a scene is loaded; its local scale is 2 by 1.
    static SetupScale scaled(int width, int height, Aspect editor, Mode mode)
    {
        Screen.width = width;
        Screen.height = height;
        GameObject go = new GameObject("Background");
        // Keeping the object inactive lets the mode, target ratio and scale be set before
        // activation triggers the scaling.
        go.SetActive(false);
        go.AddComponent<GUITexture>();
        SetupScale scale = go.AddComponent<SetupScale>();
        scale.aspectRatioTypeInEditorMode = editor;
        scale.scalingMode = mode;
        // Set before activation so the starting ratio of 2 enters the calculation.
        go.transform.localScale = new Vector3(2, 1, 1);
        go.SetActive(true);
        return scale;
    }

    [Fact]
    public void IPhoneLayoutOnAFourByThreeScreenIsScaled()
    {
        // Screen 4/3, target 3/2, local ratio 2: fit makes y 2 * (4/3) / (3/2 * 2); fill makes x 1 * (3/2 * 2) / (4/3).
        SetupScale fit = scaled(1024, 768, Aspect.iPhones, Mode.ScaleToFit);
        Assert.Equal(2f, fit.transform.localScale.x);
        Assert.Equal(0.8889, fit.transform.localScale.y, 4);
        Assert.False(fit.isAspectRatioSameWithEditor());
        SetupScale fill = scaled(1024, 768, Aspect.iPhones, Mode.ScaleToFill);
        Assert.Equal(2.25, fill.transform.localScale.x, 4);
        Assert.Equal(1f, fill.transform.localScale.y);
    }

    [Fact]
    public void IPhoneLayoutOnAThreeByTwoScreenStaysAsItIs()
    {
        // 960 / 640 is 1.5, equal to the target, so no axis changes.
        SetupScale same = scaled(960, 640, Aspect.iPhones, Mode.ScaleToFit);
        Assert.Equal(new Vector3(2, 1, 1), same.transform.localScale);
        Assert.True(same.isAspectRatioSameWithEditor());
    }

    [Fact]
    public void NoAspectChosenLogsTheErrorAndScalesNothing()
    {
        // The original writer is restored in finally, so a failing assertion doesn't leave later
        // tests writing into this capture.
        TextWriter console = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            SetupScale none = scaled(1024, 768, Aspect.NAN, Mode.ScaleToFit);
            Assert.Equal(new Vector3(2, 1, 1), none.transform.localScale);
        }
        finally
        {
            Console.SetError(console);
        }
        // Checked after restoring so the captured text is complete.
        Assert.Contains("Current Aspect Ratio should be set to use scaling!", errors.ToString());
    }
}
