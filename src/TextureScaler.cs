using System.Globalization;
using UnityEngine;

/// <summary>
/// TextureScaler is the wrap (vinyl) on one material of a mesh
/// </summary>
public class TextureScaler : MonoBehaviour
{
    public Renderer rend;
    //the material of rend that carries the wrap
    public int materialIndex;

    void Awake()
    {
        this.rend = GetComponent<Renderer>();
    }

    /// <summary>
    /// Puts a saved wrap on the material: "texture,scaleX,scaleY,offsetX,offsetY"
    /// </summary>
    /// <param name="data">The saved wrap; null or empty leaves no wrap</param>
    public void Deserialize(string data)
    {
        Material material = rend.materials[materialIndex];
        if (string.IsNullOrEmpty(data)) {
            material.mainTexture = null;
            return;
        }

        string[] parts = data.Split(',');
        material.mainTexture = (Texture)Resources.Load(parts[0]);
        material.mainTextureScale = new Vector2(Number(parts[1]), Number(parts[2]));
        material.mainTextureOffset = new Vector2(Number(parts[3]), Number(parts[4]));
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
