/*
 * Sets up a vehicle's visible parts and paint from a Style object. SetAccessories is the entry
 * point. It stores the style and calls LoadStyleComponents to rebuild the hood and spoiler lists
 * and find the wrap mesh, wheel holders and exhaust flames. It then turns parts on or off from the
 * style's flags, rebuilds the wheels and applies wrap data before tinting the hood, spoiler and,
 * optionally, the body. mainMaterial is shared state: the SetColor methods may swap in the body
 * material they edit, and SetHoodColor and SetSpoilerColor read its colour afterwards.
 */
using UnityEngine;

public class ApplyVehicleStyle : MonoBehaviour
{
    public Material mainMaterial;
    public Material alternativeMaterial;
    public bool useAlternativeMaterial = false;

    public MeshRenderer bodyRenderer;
    //the multiface material index that is the car 
    public int materialIndex;

    // Optional components
    //The wheelie bar flags to define if the car has a wheelie bar and the wheelie mod
    public bool showScoop = false;
    /// <summary>
    /// Only decides visibility once the style asks for a wheelie bar; SetAccessories passes it
    /// straight to SetActive on wheelieBars.
    /// </summary>
    public bool showWheelieBars = false;
    public bool showParachutes = false;

    /// <summary>
    /// Copied from the style in SetAccessories; matte is checked first, so when both flags are set
    /// the reflection is 0 rather than the extra-gloss value.
    /// </summary>
    public bool isMatte;
    public bool isExtraGloss;
    /// <summary>
    /// Only read in this class; SetupWheels uses it to darken all four new wheel models.
    /// </summary>
    public bool isBlackWheels;

    public GameObject wheelieBars;
    public GameObject singleWheelieBar;
    public GameObject[] hoods;
    public GameObject[] spoilers;
    public ParticleSystem[] zoomieFlames;
    public ParticleSystem[] sideExitFlames;
    public GameObject leftFront;
    public GameObject rightFront;
    public GameObject leftRear;
    public GameObject rightRear;
    public GameObject leftFrontHolder;
    public GameObject rightFrontHolder;
    public GameObject leftRearHolder;
    public GameObject rightRearHolder;
    public GameObject zoomies;
    public GameObject sideExit;
    public GameObject parachutes;

    /// <summary>
    /// Created from the ScoopHoodMesh resource the first time SetHoodColor meets Hood_Scoop, then
    /// reused, so repeated styling does not stack extra copies.
    /// </summary>
    public GameObject tempHoodScoop;
    public GameObject tempHoodCowl;

    public TextureScaler scoopHoodWrapControl;
    public TextureScaler cowlHoodWrapControl;
    public TextureScaler hoodWrapControl;

    public GameObject wrapMesh;
    public TextureScaler wrapControl;

    /// <summary>
    /// Name of the resource loaded as the main texture of the stock hood and stock spoiler before
    /// they are tinted with mainMaterial's colour.
    /// </summary>
    public string noTextureReplacementColor = "White";

    public Vehicle parentVehicle;
    public Style style;


    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Reads through mainMaterial, so after a SetColor call swaps in the body material it reports
    /// that material's colour; with mainMaterial unassigned it throws.
    /// </summary>
    public Color Color
    {
        get {
            return this.mainMaterial.color;
        }
    }

    /// <summary>
    /// Rebuilds every reference from the hierarchy on each call; resetting the arrays first keeps
    /// children from being listed twice across calls. The Car child and the wheelFL, wheelFR,
    /// wheelRL and wheelRR holders must exist, since a missing one throws here.
    /// </summary>
    public void LoadStyleComponents()
    {

        this.hoods = new GameObject[0];
        this.spoilers = new GameObject[0];

        // Sorted by substring, so Hood_Scoop joins hoods and Spoiler_Stock joins spoilers; a name
        // holding both words joins both arrays.
        foreach (Transform child in transform.Find("Car")) {
            if (child.name.Contains("Hood")) {
                this.hoods = Utility.AddToGameObjectArray(child.gameObject, this.hoods);
            }

            if (child.name.Contains("Spoiler")) {
                this.spoilers = Utility.AddToGameObjectArray(child.gameObject, this.spoilers);
            }
        }

        this.wrapMesh = Utility.FindChild(this.gameObject, "_Wrap", true, true);

        if (this.wrapMesh != null) {
            this.wrapControl = wrapMesh.GetComponent<TextureScaler>();
        }

        // A wrap mesh with no TextureScaler gets one added, and its renderer's first material is
        // replaced by a new copy so this mesh holds its own material instance.
        if (this.wrapControl == null && this.wrapMesh != null) {
            this.wrapControl = this.wrapMesh.AddComponent<TextureScaler>();
            Material clone = new Material(wrapControl.rend.materials[0]);
            this.wrapControl.rend.material = clone;
            Debug.Log("SET CLONE MATERIAL");
        }
            
        if (this.wrapMesh) Debug.Log("WRAP MESH!! " + this.wrapMesh.name); else Debug.Log("NO WRAP MESH!!");

        // The parachute system is optional; when it is absent the field keeps whatever it held
        // before.
        if (transform.Find("ParachuteSystem")) {
            this.parachutes = transform.Find("ParachuteSystem").gameObject;
        }

        this.leftFrontHolder = transform.Find("wheelFL").gameObject;
        this.rightFrontHolder = transform.Find("wheelFR").gameObject;
        this.leftRearHolder = transform.Find("wheelRL").gameObject;
        this.rightRearHolder = transform.Find("wheelRR").gameObject;

        zoomieFlames = new ParticleSystem[2];
        sideExitFlames = new ParticleSystem[2];

        // All four lookups share one try block, so a missing exhaust path stops at the first
        // failure, leaves the later slots null and raises nothing.
        try {
            sideExitFlames[0] = transform.Find("Exhausts").Find("SideExit").Find("Flamethrower").Find("FlamethrowerFire").GetComponent<ParticleSystem>();
            // Each side-exit emitter gets its own new copy of the loaded flame material, while the
            // zoomie emitters keep the material they have.
            sideExitFlames[0].GetComponent<ParticleSystemRenderer>().material = new Material((Material)Resources.Load("FireParticleFlameSheetMaterialSideExit"));
            sideExitFlames[1] = transform.Find("Exhausts").Find("SideExit").Find("SideExit").Find("Flamethrower").Find("FlamethrowerFire").GetComponent<ParticleSystem>();
            sideExitFlames[1].GetComponent<ParticleSystemRenderer>().material = new Material((Material)Resources.Load("FireParticleFlameSheetMaterialSideExit"));
            zoomieFlames[0] = transform.Find("Exhausts").Find("Zoomies").Find("ZoomieDriver").Find("Flamethrower").Find("FlamethrowerFire").GetComponent<ParticleSystem>();
            zoomieFlames[1] = transform.Find("Exhausts").Find("Zoomies").Find("ZoomiePassenger").Find("Flamethrower").Find("FlamethrowerFire").GetComponent<ParticleSystem>();
        } catch {
        }

    }

    public void ApplyStyle() {
    }

    

    /// <summary>
    /// Same as calling the two-argument overload with forceColor true, so the body is recoloured
    /// from the style.
    /// </summary>
    public void SetAccessories(Style style)
    {
        SetAccessories(style, true);
    }

    /// <summary>
    /// Order matters here. Components are reloaded before anything is toggled, Hood and Spoiler
    /// fall back to Stock before the matching loops run, and wrap data reaches the body before
    /// SetHoodColor passes the same data to the scoop and cowl meshes. With forceColor false, the
    /// body paint is left as it is.
    /// </summary>
    public void SetAccessories(Style style, bool forceColor)
    {
        
        // Stored because SetHoodColor, SetupWheels and the parameterless SetColor read this.style
        // instead of taking it as an argument.
        this.style = style;

        this.LoadStyleComponents();

        // Must come before the colour calls, which choose reflection strength from these flags.
        isMatte = style.isMatte;
        isExtraGloss = style.isExtraGloss;

        //The default vehicle element toggling
        foreach (GameObject obj in hoods)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in spoilers)
        {
            obj.SetActive(false);
        }

        // Every hood whose name contains Stock stays active; SetHoodColor later also activates the
        // hood named Hood_ plus style.Hood.
        foreach (GameObject obj in hoods)
        {
            if (obj.name.Contains("Stock"))
            {
                obj.SetActive(true);
            }
        }

        // Wheels are rebuilt only when the style names a wheel set; otherwise the current wheel
        // models stay.
        if (style.Wheels != null) this.SetupWheels();

        // Hidden first so a style without them clears what an earlier style turned on; neither
        // field is assigned in this class.
        if (zoomies != null) zoomies.SetActive(false);
        if (sideExit != null) sideExit.SetActive(false);

        if (style.HasZoomies && zoomies != null)
        {
            zoomies.SetActive(true);
        }

        if (style.HasSideExit && sideExit != null)
        {
            sideExit.SetActive(true);
        }

        // Null or zero-length part names fall back to Stock, and the fallback is written back into
        // the style object itself.
        if (style.Spoiler == null || style.Spoiler.Length == 0) style.Spoiler = "Stock";
        if (style.Hood == null || style.Hood.Length == 0) style.Hood = "Stock";

        //disable parachute vis when parachute is off
        if (parachutes != null)
        {
            if (style.HasParachutes)
            {
                parachutes.SetActive(true);
            }
            else
            {
                parachutes.SetActive(false);
            }
        }


        // Supercharger hoods are shown only alongside the stock hood; with any other hood choice
        // the flag has no effect here.
        if (style.Hood == "Stock" && style.HasSupercharger)
        {
            foreach (GameObject hood in hoods)
            {
                if (hood.name.Contains("Supercharger"))
                {
                    hood.SetActive(true);
                }
            }
        }

        if (style.Spoiler != null) {
            foreach (GameObject spoiler in spoilers) 
            {
                // The name must match exactly, so a Spoiler value of Wing activates only the child
                // named Spoiler_Wing.
                if (spoiler.name == "Spoiler_" + style.Spoiler) {
                    spoiler.SetActive(true);
                }
            }    
        }


        // Wrap data is deserialized only when a wrap control exists and the style carries data;
        // otherwise only log lines are written.
        if (this.wrapControl != null && style.wrapData != null && style.wrapData.Length > 0)
        {
            wrapControl.Deserialize(style.wrapData);
            Debug.Log("Deserialized wrap in ApplyVehicleStyle: " + style.wrapData);
        }
        else
        {
            Debug.Log("Didn't deserialize: " + style.wrapData);
            if (this.wrapControl == null)
            {
                Debug.Log("WrapControl was null!");
            }
        }

        

        SetHoodColor();
        SetSpoilerColor();

        // With a bar requested, showWheelieBars decides visibility. A single bar switches off the
        // double bar's mesh renderer and shows SingleWheelieParent; the double bar does the
        // reverse.
        if (wheelieBars != null)
        {
            if (style.HasWheelieBar || style.HasSingleWheelieBar  )
            {
                Debug.Log("Figuring out wheelie bars");
                wheelieBars.SetActive(this.showWheelieBars);
                // FindChild returns null when the child is absent, so a single-bar style on a
                // vehicle without SingleWheelieParent falls through to the double bar.
                if (style.HasSingleWheelieBar && wheelieBars.transform.FindChild("SingleWheelieParent"))
                {
                    Debug.Log("Showing single");
                    wheelieBars.GetComponent<MeshRenderer>().enabled = false;
                    wheelieBars.transform.FindChild("SingleWheelieParent").gameObject.SetActive(true);
                }
                else
                {
                    Debug.Log("Showing double");
                    wheelieBars.GetComponent<MeshRenderer>().enabled = true;

                    if (wheelieBars.transform.FindChild("SingleWheelieParent"))
                    {
                        wheelieBars.transform.FindChild("SingleWheelieParent").gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Reached when the style wants neither bar, so the bars are hidden.
                if (style.HasWheelieBar == false) {
                    wheelieBars.SetActive(false);
                }            
            }

        }

        // Hood and spoiler were already tinted above from the current mainMaterial; this step
        // repaints the body and then tints them again.
        if (forceColor)
            this.SetColor();

    }

    /// <summary>
    /// Only Spoiler_Stock is repainted: its texture is replaced and its first material takes
    /// mainMaterial's colour, so it must run after mainMaterial is final to match the body.
    /// </summary>
    void SetSpoilerColor() {
        foreach (GameObject spoiler in spoilers) 
        {
            if (spoiler.name == "Spoiler_Stock") {
                
                spoiler.GetComponent<Renderer>().materials[0].mainTexture = (Texture)Resources.Load(this.noTextureReplacementColor);
                spoiler.GetComponent<Renderer>().materials[0].color = this.mainMaterial.color;

            }
         }
    }

    /// <summary>
    /// Picks a reflection level (0 for matte, 0.8 for extra gloss, else 0.3) and writes it to every
    /// spoiler's first material, then styles hoods by exact name. The stock hood turns 0.3 into 0.1
    /// and keeps 0 and 0.8, so a default-finish stock hood gets 0.1. Scoop and cowl hoods are
    /// tinted on separate generated meshes parented under the hood.
    /// </summary>
    void SetHoodColor() {

        float value = 0.3f;
        if (isMatte)
        {
            value = 0f;
        }
        else if (isExtraGloss)
        {
            value = 0.8f;
        }
        else
        {
            value = 0.3f;
        }

        for (int i = 0; i < spoilers.Length; i++)
        {
            GameObject spoiler = spoilers[i];
            Renderer spoilerRenderer = spoiler.GetComponent<Renderer>();

            // Spoilers without a Renderer are skipped.
            if (spoilerRenderer)
            {
                if (value == 0.1f)
                {
                    spoilerRenderer.materials[0].SetFloat("_Reflection", 0.3f);
                }
                else
                {
                    spoilerRenderer.materials[0].SetFloat("_Reflection", value);
                }
            }
        }



        for (int i = 0; i < hoods.Length; i++)
        {
            GameObject hood = hoods[i];
            // This is how a non-stock hood becomes visible again after SetAccessories hid every
            // hood.
            if (hood.name == "Hood_" + this.style.Hood) {
                hood.SetActive(true);
            }
            if (hood.name == "Hood_Stock") 
           {
                // Hood_Stock must carry a Renderer, since it is used without a check.
                hood.GetComponent<Renderer>().materials[0].mainTexture = (Texture)Resources.Load(this.noTextureReplacementColor);
                hood.GetComponent<Renderer>().materials[0].color = this.mainMaterial.color;
                hood.GetComponent<Renderer>().materials[0].SetFloat("_Reflection", (value == 0.3f) ? 0.1f : value);
            }
            else if (hood.name == "Hood_Scoop")
            {   
                if (tempHoodScoop == null)
                {
                    // The generated mesh gets an identity local transform under the hood and takes
                    // the hood's layer, so it sits exactly on the hood.
                    tempHoodScoop = (GameObject)Instantiate(Resources.Load("ScoopHoodMesh"));
                    tempHoodScoop.transform.parent = hood.transform;
                    tempHoodScoop.transform.localScale = new Vector3(1, 1, 1);
                    tempHoodScoop.transform.localPosition = new Vector3(0, 0, 0);
                    tempHoodScoop.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    tempHoodScoop.layer = hood.layer;
                    tempHoodScoop.AddComponent<TextureScaler>();
                    
                }

                tempHoodScoop.GetComponent<Renderer>().materials[0].SetColor("_DiffuseColor", this.mainMaterial.color);
                tempHoodScoop.GetComponent<Renderer>().materials[0].SetFloat("_ReflectionStrength", value);

                scoopHoodWrapControl = tempHoodScoop.GetComponent<TextureScaler>();
                scoopHoodWrapControl.materialIndex = 0;
                // Each generated hood mesh receives the style's full wrap data, the same string
                // applied to the body wrap.
                scoopHoodWrapControl.Deserialize(this.style.wrapData);

            }
            else if (hood.name == "Hood_Cowl")
            {
                
                if (tempHoodCowl == null)
                {
                    tempHoodCowl = (GameObject)Instantiate(Resources.Load("CowlHoodMesh"));
                    tempHoodCowl.transform.parent = hood.transform;
                    tempHoodCowl.transform.localScale = new Vector3(1, 1, 1);
                    tempHoodCowl.transform.localPosition = new Vector3(0, 0, 0);
                    tempHoodCowl.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    tempHoodCowl.layer = hood.layer;
                    tempHoodCowl.AddComponent<TextureScaler>();
                    tempHoodCowl.GetComponent<TextureScaler>().materialIndex = 1;
                }

                // The cowl mesh tints its second material while the scoop mesh tints its first,
                // and each TextureScaler's materialIndex is set to the same slot.
                tempHoodCowl.GetComponent<Renderer>().materials[1].SetColor("_DiffuseColor", this.mainMaterial.color);
                tempHoodCowl.GetComponent<Renderer>().materials[1].SetFloat("_ReflectionStrength", value);

                cowlHoodWrapControl = tempHoodCowl.GetComponent<TextureScaler>();
                cowlHoodWrapControl.materialIndex = 1;
                cowlHoodWrapControl.Deserialize(this.style.wrapData);

            }

        }
    }

    /// <summary>
    /// Replaces the first child of each wheel holder with a fresh prefab loaded by wheel-set name.
    /// It copies the old child's local scale, position and rotation and the holder's layer, so the
    /// new model sits where the old one did. Each holder must already have a child. For example,
    /// Wheels set to 3 loads 03Whl Drag FL for the left front.
    /// </summary>
    void SetupWheels() 
    {
        string wheelsetId = style.Wheels;
        // Single-character ids are zero-padded: 7 becomes 07, while 12 stays 12.
        wheelsetId = (wheelsetId.Length == 1 ? "0" + wheelsetId : wheelsetId);
        Debug.Log("Wheelset ID: " + wheelsetId);
        
        if (wheelsetId == string.Empty) {
            wheelsetId = "01";
        }

        Vector3 lfScale = leftFrontHolder.transform.GetChild(0).localScale;
        Vector3 lfPos = leftFrontHolder.transform.GetChild(0).localPosition;
        Quaternion lfRot = leftFrontHolder.transform.GetChild(0).localRotation;

        Vector3 rfScale = rightFrontHolder.transform.GetChild(0).localScale;
        Vector3 rfPos = rightFrontHolder.transform.GetChild(0).localPosition;
        Quaternion rfRot = rightFrontHolder.transform.GetChild(0).localRotation;

        Vector3 lrScale = leftRearHolder.transform.GetChild(0).localScale;
        Vector3 lrPos = leftRearHolder.transform.GetChild(0).localPosition;
        Quaternion lrRot = leftRearHolder.transform.GetChild(0).localRotation;

        Vector3 rrScale = rightRearHolder.transform.GetChild(0).localScale;
        Vector3 rrPos = rightRearHolder.transform.GetChild(0).localPosition;
        Quaternion rrRot = rightRearHolder.transform.GetChild(0).localRotation;

        // Destroy takes effect at the end of the frame, which is why the old transforms were read
        // beforehand.
        Destroy(leftFrontHolder.transform.GetChild(0).gameObject);
        Destroy(rightFrontHolder.transform.GetChild(0).gameObject);
        Destroy(leftRearHolder.transform.GetChild(0).gameObject);
        Destroy(rightRearHolder.transform.GetChild(0).gameObject);

        GameObject lfPrefab = (GameObject)Instantiate(Resources.Load(wheelsetId + "Whl Drag FL"));
        GameObject rfPrefab = (GameObject)Instantiate(Resources.Load(wheelsetId + "Whl Drag FR"));
        GameObject lrPrefab = (GameObject)Instantiate(Resources.Load(wheelsetId + "Whl Drag RL"));
        GameObject rrPrefab = (GameObject)Instantiate(Resources.Load(wheelsetId + "Whl Drag RR"));

        lfPrefab.transform.parent = leftFrontHolder.transform;
        rfPrefab.transform.parent = rightFrontHolder.transform;
        lrPrefab.transform.parent = leftRearHolder.transform;
        rrPrefab.transform.parent = rightRearHolder.transform;
        lfPrefab.transform.localScale = lfScale;
        rfPrefab.transform.localScale = rfScale;
        lrPrefab.transform.localScale = lrScale;
        rrPrefab.transform.localScale = rrScale;
        lfPrefab.transform.localPosition = lfPos;
        rfPrefab.transform.localPosition = rfPos;
        lrPrefab.transform.localPosition = lrPos;
        rrPrefab.transform.localPosition = rrPos;
        lfPrefab.transform.localRotation = lfRot;
        rfPrefab.transform.localRotation = rfRot;
        lrPrefab.transform.localRotation = lrRot;
        rrPrefab.transform.localRotation = rrRot;
        lfPrefab.layer = leftFrontHolder.layer;
        rfPrefab.layer = rightFrontHolder.layer;
        lrPrefab.layer = leftRearHolder.layer;
        rrPrefab.layer = rightRearHolder.layer;

        // Only the rear wheels get the striped material.
        if (style.hasSlicks)
        {
            Debug.Log("They have slicks");
            MakeWheelSlick(lrPrefab);
            MakeWheelSlick(rrPrefab);
        }
        else
        {
            Debug.Log("They don't have slicks");
        }

        if (isBlackWheels)
        {
            MakeWheelBlack(lfPrefab);
            MakeWheelBlack(rfPrefab);
            MakeWheelBlack(lrPrefab);
            MakeWheelBlack(rrPrefab);
            Debug.Log("Wheels are black!");
        }
        else
        {
            Debug.Log("Wheels AREN'T black!");
        }

        // Checked on the left front holder only; when it has a Wheel, the other three holders must
        // have one as well.
        if (this.leftFrontHolder.GetComponent<Wheel>() != null) 
        {
            this.leftFrontHolder.GetComponent<Wheel>().model = lfPrefab;
            this.rightFrontHolder.GetComponent<Wheel>().model = rfPrefab;
            this.leftRearHolder.GetComponent<Wheel>().model = lrPrefab;
            this.rightRearHolder.GetComponent<Wheel>().model = rrPrefab;
        }
    }

    /// <summary>
    /// Renderer.materials hands back per-renderer instances, so editing slot 0 and assigning the
    /// array back changes only this wheel.
    /// </summary>
    void MakeWheelBlack(GameObject wheel)
    {
        Material[] wheelmaterials = new Material[wheel.GetComponent<Renderer>().materials.Length];
        wheel.GetComponent<Renderer>().materials.CopyTo(wheelmaterials, 0);

        wheelmaterials[0].SetFloat("_Reflection", 0.4f);
        wheelmaterials[0].SetColor("_Color", new Color(0.1f,0.1f, 0.1f));
        wheelmaterials[0].SetColor("_SpecColor", new Color(0.5f, 0.5f, 0.5f));
        wheelmaterials[0].SetFloat("_Gloss", 0f);

        wheel.GetComponent<Renderer>().materials = wheelmaterials;
    }

    /// <summary>
    /// Puts the loaded DragWheel_Striped asset itself into slot 1, so the wheel model needs at
    /// least two materials.
    /// </summary>
    void MakeWheelSlick(GameObject wheel)
    {
        Material[] wheelmaterials = new Material[wheel.GetComponent<Renderer>().materials.Length];
        wheel.GetComponent<Renderer>().materials.CopyTo(wheelmaterials, 0);

        Material stripes = (Material)Resources.Load("DragWheel_Striped");
        wheelmaterials[1] = stripes;

        wheel.GetComponent<Renderer>().materials = wheelmaterials;
    }

    /// <summary>
    /// Paints the body slot materialIndex with the given colour and a reflection of 0 (matte), 0.8
    /// (extra gloss) or 0.1, makes that material the new mainMaterial, then tints hood and spoiler
    /// from it. The wrap gets reflection 0 for matte and 0.2 for any other finish. Nothing on the
    /// body changes when bodyRenderer is null.
    /// </summary>
    public void SetColor(Color color)
    {
        float value = 0.1f;
        if (isMatte)
        {
            value = 0f;
        }
        else if (isExtraGloss)
        {
            value = 0.8f;
        }
        else
        {
            value = 0.1f;
        }


        // A fresh copy of the current mainMaterial is made on every call; the in-place branch
        // below replaces the field with the renderer's own material.
        this.alternativeMaterial = new Material(mainMaterial);
        if (this.wrapControl != null && this.wrapControl.rend != null)
        {
            if (value == 0)
            {
                wrapControl.rend.material.SetFloat("_ReflectionStrength", 0f);
            }
            else
            {
                wrapControl.rend.material.SetFloat("_ReflectionStrength", 0.2f);
            }
        }

        if (useAlternativeMaterial && bodyRenderer != null)
        {
            
            Debug.Log("USING ALTERNATE MATERIAL1");
            
            
            Material[] materials = new Material[bodyRenderer.materials.Length];
            
            bodyRenderer.materials.CopyTo(materials, 0);

            alternativeMaterial.color = color;


            
            // The array is written back because changes to a copied materials array do not reach
            // the renderer.
            materials[this.materialIndex] = alternativeMaterial;
            this.mainMaterial = alternativeMaterial;
            
            alternativeMaterial.SetFloat("_Reflection", value);

            bodyRenderer.materials = materials;

            this.SetHoodColor();
            this.SetSpoilerColor();
        }
        else if (bodyRenderer != null)
        {
            Material[] materials = new Material[bodyRenderer.materials.Length];
            
            bodyRenderer.materials.CopyTo(materials, 0);

			// This branch recolours the renderer's existing material at materialIndex instead of
			// the copy.
			alternativeMaterial = materials[this.materialIndex];
            alternativeMaterial.color = color;

             alternativeMaterial.SetFloat("_Reflection", value);

            materials[this.materialIndex] = alternativeMaterial;
            this.mainMaterial = alternativeMaterial;
            
            
            bodyRenderer.materials = materials;

            this.SetHoodColor();
            this.SetSpoilerColor();
        }
    }

    /// <summary>
    /// Uses the same finish rules as SetColor(Color) but takes the colour from this.style, so
    /// SetAccessories must have stored a style first. Without the alternative material it edits
    /// mainMaterial directly, which changes every renderer sharing that material, and leaves
    /// bodyRenderer untouched.
    /// </summary>
    void SetColor()
    {
       
        
        float value = 0.1f;
        if (isMatte)
        {
            value = 0f;
        }
        else if (isExtraGloss)
        {
            value = 0.8f;
        }
        else
        {
            value = 0.1f;
        }


        this.alternativeMaterial = new Material(mainMaterial);
        if (this.wrapControl != null && this.wrapControl.rend != null)
        {

            if (value == 0)
            {
                wrapControl.rend.material.SetFloat("_ReflectionStrength", 0f);
            }
            else
            {
                wrapControl.rend.material.SetFloat("_ReflectionStrength", 0.2f);
            }
        }

        if (useAlternativeMaterial && bodyRenderer != null)
        {
            Material[] materials = new Material[bodyRenderer.materials.Length];
            
            bodyRenderer.materials.CopyTo(materials, 0);

            alternativeMaterial.color = this.style.Color;

            alternativeMaterial.SetFloat("_Reflection", value);

            materials[this.materialIndex] = alternativeMaterial;
            this.mainMaterial = alternativeMaterial;
            
            bodyRenderer.materials = materials;

            this.SetHoodColor();
            this.SetSpoilerColor();
        }
        else
        {
            Debug.Log("USING NORMAL MATERIAL");
            Debug.Log(isMatte);
            Debug.Log(isExtraGloss);
            mainMaterial.SetFloat("_Reflection", value);

            mainMaterial.color = this.style.Color;
            
            this.SetHoodColor();
            this.SetSpoilerColor();
        }




    }

   
}
