/*
 * Checks ApplyVehicleStyle against the hierarchy made by Example.BuildCar. The field initializer
 * builds a new car for each test, because xUnit creates a new class instance per test. Every test
 * applies a Style through SetAccessories and reads parts, wheels, wrap, paint or finish back from
 * transforms and materials. Shown and Wheel are the lookups the assertions share.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class ApplyVehicleStyleTests
{
    readonly ApplyVehicleStyle car = Example.BuildCar();

    /// <summary>
    /// Returns the names of the active direct children of "Car" that start with the prefix, in
    /// child order; for example, "Hood" gives hood variants only.
    /// </summary>
    string[] Shown(string prefix)
    {
        return car.transform.Find("Car").Cast<Transform>()
            .Where(part => part.name.StartsWith(prefix) && part.gameObject.activeSelf).Select(part => part.name).ToArray();
    }

    Transform Wheel(string corner)
    {
        // A wheel's model is taken as the holder's first child, which only holds if the old wheel
        // was removed.
        return car.transform.Find("wheel" + corner).GetChild(0);
    }

    [Fact]
    public void SetAccessoriesShowsTheStyledPartsWheelsWrapAndPaint()
    {
        Style style = JsonConvert.DeserializeObject<Style>("{\"Hood\":\"Scoop\",\"Spoiler\":\"Wing\",\"Wheels\":\"2\",\"hasSlicks\":true,"
            + "\"HasParachutes\":true,\"HasZoomies\":true,\"HasSingleWheelieBar\":true,\"wrapData\":\"Flames,2,2,0.5,0\",\"Color\":{\"r\":1,\"g\":0,\"b\":0,\"a\":1}}");

        car.SetAccessories(style);

        Assert.Equal(new[] { "Hood_Stock", "Hood_Scoop" }, Shown("Hood"));
        Assert.Equal(new[] { "Spoiler_Wing" }, Shown("Spoiler"));
        foreach (string corner in new[] { "FL", "FR", "RL", "RR" }) {
            // Exactly one child per holder, and that child is the one the holder's Wheel.model
            // refers to.
            Assert.Equal(1, car.transform.Find("wheel" + corner).childCount);
            Assert.Equal("02Whl Drag " + corner + "(Clone)", Wheel(corner).name);
            Assert.Same(Wheel(corner).gameObject, Wheel(corner).parent.GetComponent<Wheel>().model);
            // At material index 1, rear wheels are expected to carry DragWheel_Striped while front
            // wheels keep Tyre.
            Assert.Equal(corner[0] == 'R' ? "DragWheel_Striped" : "Tyre", Wheel(corner).GetComponent<Renderer>().materials[1].name);
        }
        Assert.True(car.parachutes.activeSelf);
        Assert.True(car.zoomies.activeSelf);
        Assert.False(car.sideExit.activeSelf);
        Assert.False(car.wheelieBars.GetComponent<MeshRenderer>().enabled);
        Assert.True(car.wheelieBars.transform.Find("SingleWheelieParent").gameObject.activeSelf);
        Material wrap = car.wrapMesh.GetComponent<Renderer>().materials[0];
        Assert.Equal("Flames", wrap.mainTexture.name);
        Assert.Equal((2f, 2f), (wrap.mainTextureScale.x, wrap.mainTextureScale.y));
        Material paint = car.bodyRenderer.materials[car.materialIndex];
        Assert.Equal(style.Color, paint.color);
        // With neither matte nor extra gloss set, 0.1 is expected; the theory below covers matte
        // at 0 and extra gloss at 0.8.
        Assert.Equal(0.1f, paint.GetFloat("_Reflection"));
    }

    [Theory]
    [InlineData(true, false, 0f)]
    [InlineData(false, true, 0.8f)]
    public void TheFinishSetsTheBodysReflection(bool isMatte, bool isExtraGloss, float reflection)
    {
        car.SetAccessories(new Style { Wheels = "1", isMatte = isMatte, isExtraGloss = isExtraGloss });

        Assert.Equal(reflection, car.bodyRenderer.materials[car.materialIndex].GetFloat("_Reflection"));
    }

    [Fact]
    public void EmptyHoodSpoilerAndWheelsGiveTheStockPartsAndWheelSetOne()
    {
        // Empty strings, not nulls, are the case under test here.
        car.SetAccessories(new Style { Hood = "", Spoiler = "", Wheels = "" });

        Assert.Equal(new[] { "Hood_Stock" }, Shown("Hood"));
        Assert.Equal(new[] { "Spoiler_Stock" }, Shown("Spoiler"));
        Assert.Equal("01Whl Drag FL(Clone)", Wheel("FL").name);
    }

    [Fact]
    public void SetColorPaintsTheBodyMaterial()
    {
        car.SetAccessories(new Style { Wheels = "1" });

        // SetColor is called after SetAccessories, so the new paint must override the style's
        // default colour.
        car.SetColor(new Color(0, 0, 1));

        Assert.Equal(new Color(0, 0, 1), car.bodyRenderer.materials[car.materialIndex].color);
        Assert.Equal(new Color(0, 0, 1), car.Color);
    }
}
