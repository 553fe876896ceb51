/*
 * Main reads a style JSON from the first argument or, failing that, from DataStore under "Style".
 * It builds the car, applies the style and an optional "r,g,b" paint, and saves the style back
 * under the same key. It then prints the car's tree depth first, skipping inactive subtrees, and
 * finally drives the CloudTest screen by calling MonoBehaviour.RunFrame by hand. BuildCar calls
 * RegisterArt before it creates any part, so those assets are in Resources before SetAccessories
 * runs. Part creates, parents and gives materials to the car's pieces.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Example does the engine's part for the game's scripts: it registers the art, builds the
/// drag car as its prefab would, styles and paints it, prints it, then runs the CloudTest screen
/// </summary>
public static class Example
{
    public static void Main(string[] args)
    {
        // A command-line argument takes precedence over the saved value. If there is no argument
        // and the store gives null, only the usage line is printed and nothing is built.
        string json = args.Length > 0 ? args[0] : DataStore.GetString("Style");
        if (json == null) {
            Console.WriteLine("Usage: dotnet run --project example -- '<style JSON>' [r,g,b]");
            return;
        }

        ApplyVehicleStyle car = BuildCar();
        Style style = JsonConvert.DeserializeObject<Style>(json);
        car.SetAccessories(style);
        if (args.Length > 1) {
            // Each comma-separated part is parsed with the invariant culture, so "1,0.5,0" gives
            // red 1, green 0.5 and blue 0 in any locale. Fewer than three parts throws at rgb[2],
            // and parts after the third are ignored.
            float[] rgb = args[1].Split(',').Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToArray();
            car.SetColor(new Color(rgb[0], rgb[1], rgb[2]));
            // The colour is read back from the car after SetColor, so the JSON saved below holds
            // what the car actually carries.
            style.Color = car.Color;
        }
        // Saving happens after the optional paint, so a later run with no arguments restores this
        // exact look from the store.
        DataStore.SetString("Style", JsonConvert.SerializeObject(style));
        // Starting from an empty path makes the root print as "/DragCar" and its children as
        // "/DragCar/Car", and so on.
        Print(car.transform, "");

        CloudTest screen = OpenCloudTest();
        // SendRequest is called only after OpenCloudTest has run the screen's first frame.
        screen.SendRequest();
        RunUntilAnswered(screen);
    }

    public static ApplyVehicleStyle BuildCar()
    {
        // Registering first means every asset name used by the style already resolves before this
        // car exists. Calling BuildCar again re-registers the same names and overwrites the
        // earlier entries.
        RegisterArt();
        GameObject root = new GameObject("DragCar");
        ApplyVehicleStyle car = root.AddComponent<ApplyVehicleStyle>();

        GameObject body = Part(root, "Car");
        // The hood and spoiler variants are all direct children of "Car", and each has its own
        // Paint material.
        foreach (string name in new[] { "Hood_Stock", "Hood_Scoop", "Hood_Cowl", "Hood_Supercharger", "Spoiler_Stock", "Spoiler_Wing" }) {
            Part(body, name, new Material("Paint"));
        }
        car.mainMaterial = new Material("Paint");
        car.materialIndex = 1;
        // The body renderer holds Glass at index 0 and mainMaterial at index 1. That is why
        // materialIndex is 1: it selects the paint slot rather than the glass.
        car.bodyRenderer = Part(body, "Body", new Material("Glass"), car.mainMaterial).GetComponent<MeshRenderer>();
        Part(body, "Body_Wrap", new Material("Wrap"));

        foreach (string name in new[] { "wheelFL", "wheelFR", "wheelRL", "wheelRR" }) {
            GameObject holder = Part(root, name);
            // Each wheelXX holder gets a Wheel component whose model is its own stock wheel, with
            // Rim at material 0 and Tyre at material 1.
            holder.AddComponent<Wheel>().model = Part(holder, "Whl Stock", new Material("Rim"), new Material("Tyre"));
        }
        Part(root, "ParachuteSystem");

        GameObject exhausts = Part(root, "Exhausts");
        car.sideExit = Part(exhausts, "SideExit");
        car.zoomies = Part(exhausts, "Zoomies");
        // There are four exhaust objects: sideExit itself, a nested "SideExit" under it, and the
        // two zoomie children. Each gets a Flamethrower/FlamethrowerFire chain with a particle
        // system and a Fire-material renderer.
        foreach (GameObject exhaust in new[] { car.sideExit, Part(car.sideExit, "SideExit"), Part(car.zoomies, "ZoomieDriver"), Part(car.zoomies, "ZoomiePassenger") }) {
            GameObject fire = Part(Part(exhaust, "Flamethrower"), "FlamethrowerFire");
            fire.AddComponent<ParticleSystem>();
            fire.AddComponent<ParticleSystemRenderer>().materials = new[] { new Material("Fire") };
        }

        car.wheelieBars = Part(root, "WheelieBars", new Material("Steel"));
        // The single wheelie bar starts inactive under the bars, which themselves start with
        // showWheelieBars set.
        Part(car.wheelieBars, "SingleWheelieParent", new Material("Steel")).SetActive(false);
        car.showWheelieBars = true;
        return car;
    }

    /// <summary>
    /// Registers blank placeholder art under the names that the scripts load
    /// </summary>
    static void RegisterArt()
    {
        foreach (string name in new[] { "White", "Flames" }) {
            Resources.Register(name, new Texture(name));
        }
        foreach (string name in new[] { "DragWheel_Striped", "FireParticleFlameSheetMaterialSideExit" }) {
            Resources.Register(name, new Material(name));
        }
        // A null parent leaves these meshes as root objects, outside the car's tree, so Print
        // never lists them.
        Resources.Register("ScoopHoodMesh", Part(null, "ScoopHoodMesh", new Material("ScoopHood")));
        Resources.Register("CowlHoodMesh", Part(null, "CowlHoodMesh", new Material("CowlFrame"), new Material("CowlHood")));
        foreach (string id in new[] { "01", "02" }) {
            foreach (string corner in new[] { "FL", "FR", "RL", "RR" }) {
                // For example, id "02" with corner "RL" gives "02Whl Drag RL", carrying materials
                // Rim02 and Tyre.
                string name = id + "Whl Drag " + corner;
                Resources.Register(name, Part(null, name, new Material("Rim" + id), new Material("Tyre")));
            }
        }
    }

    static GameObject Part(GameObject parent, string name, params Material[] materials)
    {
        GameObject part = new GameObject(name);
        // The null-conditional lets a null parent produce a root object instead of throwing.
        part.transform.parent = parent?.transform;
        // A part given no materials gets no renderer, so Print shows only its path.
        if (materials.Length > 0) {
            part.AddComponent<MeshRenderer>().materials = materials;
        }
        return part;
    }

    /// <summary>
    /// Prints each active object's path, with the materials of its shown renderer
    /// </summary>
    static void Print(Transform part, string path)
    {
        // An inactive object ends the walk for its whole subtree, not just its own line.
        if (!part.gameObject.activeSelf) {
            return;
        }
        path += "/" + part.name;
        string line = path;
        Renderer renderer = part.GetComponent<Renderer>();
        // A missing renderer and a disabled one are both skipped. Each material then prints its
        // name, colour, optional texture name with scale, and _Reflection value, joined by " | ".
        if (renderer && renderer.enabled) {
            line += ": " + string.Join(" | ", renderer.materials.Select(material => material.name + " " + material.color
                + (material.mainTexture ? " " + material.mainTexture.name + " x" + material.mainTextureScale.x + "," + material.mainTextureScale.y : "")
                + " _Reflection " + material.GetFloat("_Reflection")));
        }
        Console.WriteLine(line);
        // The child is passed the extended path, so nested parts print under their full path from
        // the root.
        foreach (Transform child in part) {
            Print(child, path);
        }
    }

    /// <summary>
    /// Opens the CloudTest screen with its waiting icon and runs its first frame
    /// </summary>
    public static CloudTest OpenCloudTest()
    {
        CloudTest screen = new GameObject("CloudTest").AddComponent<CloudTest>();
        screen.waitingIcon = new GameObject("WaitingIcon");
        // Running one frame here lets the new screen's frame methods run before the caller sends
        // the request.
        MonoBehaviour.RunFrame();
        return screen;
    }

    /// <summary>
    /// Runs frames until the screen's request has ended and its waiting icon is hidden
    /// </summary>
    public static void RunUntilAnswered(CloudTest screen)
    {
        // This polls every 10 ms and has no timeout. It returns only once the waiting icon is
        // inactive, and each RunFrame in between resumes any coroutine whose WWW has finished.
        while (screen.waitingIcon.activeSelf) {
            Thread.Sleep(10);
            MonoBehaviour.RunFrame();
        }
    }
}
