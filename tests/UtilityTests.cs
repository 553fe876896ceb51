/*
 * Tests Utility.FindChild's name matching and depth, Utility.MD5's hex output, and
 * TextureScaler.Deserialize, which applies a comma-separated wrap string to one material of a
 * renderer.
 */
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, as Unity's main thread does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilityTests
{
    [Fact]
    public void FindChildMatchesWholeOrPartNamesAndSearchesDeeperOnlyWhenRecursive()
    {
        GameObject root = new GameObject("Root");
        GameObject car = new GameObject("Car");
        GameObject wrap = new GameObject("Body_Wrap");
        car.transform.parent = root.transform;
        wrap.transform.parent = car.transform;

        // The third argument turns on recursion and the fourth allows partial names: Body_Wrap is
        // a grandchild, so _Wrap finds it only when both are true.
        Assert.Same(car, Utility.FindChild(root, "Car", false, false));
        Assert.Null(Utility.FindChild(root, "_Wrap", false, true));
        Assert.Null(Utility.FindChild(root, "_Wrap", true, false));
        Assert.Same(wrap, Utility.FindChild(root, "_Wrap", true, true));
        Assert.Null(Utility.FindChild(root, "Spoiler", true, true));
    }

    [Fact]
    public void MD5IsTheLowercaseHexOfTheText()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Utility.MD5("abc"));
    }

    [Fact]
    public void DeserializePutsTheWrapOnItsMaterialAndEmptyDataLeavesNone()
    {
        Texture flames = new Texture("Flames");
        // Registering the texture as Flames lets Deserialize find it by the name in the string.
        Resources.Register("Flames", flames);
        GameObject hood = new GameObject("Hood");
        hood.AddComponent<MeshRenderer>().materials = new[] { new Material("Frame"), new Material("Paint") };
        TextureScaler wrap = hood.AddComponent<TextureScaler>();
        wrap.materialIndex = 1;

        // The fields are texture name, scale x and y, then offset x and y, applied to material 1
        // as chosen by materialIndex.
        wrap.Deserialize("Flames,2,3,0.5,0.25");
        Material paint = wrap.rend.materials[1];
        Assert.Same(flames, paint.mainTexture);
        Assert.Equal((2f, 3f), (paint.mainTextureScale.x, paint.mainTextureScale.y));
        Assert.Equal((0.5f, 0.25f), (paint.mainTextureOffset.x, paint.mainTextureOffset.y));
        Assert.Null(wrap.rend.materials[0].mainTexture);

        // An empty string leaves the material with no texture again.
        wrap.Deserialize("");
        Assert.Null(wrap.rend.materials[1].mainTexture);
    }
}
