using System.IO;
using UnityEngine;

public class Render : MonoBehaviour {

    public string truckName;
	public int sizeX = 4096;
    public int sizeY = 4096;

    /// <summary>
    /// Renders the 4096 square default at twice that size, then downsamples it.
    /// </summary>
    private void Start() {
		RenderImage("Assets/Resources/Sprites/Trucks/" + truckName, sizeX, sizeY, 2);
	}

    /// <summary>
	/// Renders a camera to a texture and saves it as a PNG file
	/// </summary>
	/// <param name="name">Filename, without extension</param>
	/// <param name="multiplier">Quality multiplier</param>
	/// <param name="camera">Camera to be rendered (optional)</param>
	public static void RenderImage(string name, int resolutionX, int resolutionY, int multiplier, Camera camera = null) {
		// set camera to main if not specified
		if (camera == null) {
			camera = Camera.main;
		}

		// Supersampling: for example 4096 times 2 gives an 8192 render that is downsampled back to
		// 4096.
		int renderWidth = resolutionX * multiplier;
		int renderHeight = resolutionY * multiplier;
        
		// create antialiasing material
		Material antialiasingMaterial = Resources.Load<Material>("Materials/Shaders/Downsample");
		// Shader resolution is passed as the width times twice the multiplier.
		antialiasingMaterial.SetInt("_Resolution", resolutionX * (multiplier * 2));

		// create texture
		RenderTexture renderTexture = new RenderTexture(renderWidth, renderHeight, 32);
		renderTexture.antiAliasing = 8;
		renderTexture.autoGenerateMips = false;

		// update camera target
		camera.targetTexture = renderTexture;

		// make a backup of the current render texture
		RenderTexture backupCameraTargetTexture = RenderTexture.active;

		// render camera to target texture
		RenderTexture.active = camera.targetTexture;
		camera.Render();

		// anti-aliasing
		RenderTexture basicTexture = new RenderTexture(camera.targetTexture.width / multiplier,camera.targetTexture.height / multiplier, 32, RenderTextureFormat.ARGB32);
		Graphics.Blit (camera.targetTexture, basicTexture, antialiasingMaterial);

		// copy from target texture to variable
		Texture2D image = new Texture2D(basicTexture.width, basicTexture.height, TextureFormat.ARGB32, false);
		RenderTexture.active = basicTexture;
		// ReadPixels copies from RenderTexture.active, which is why basicTexture is made active
		// first.
		image.ReadPixels (new Rect(0, 0, basicTexture.width, basicTexture.height), 0, 0);
		image.Apply();
		RenderTexture.active = backupCameraTargetTexture;

		// clear
		camera.targetTexture = null;
		Object.Destroy (basicTexture);

		// save image
		byte[] bytes = image.EncodeToPNG();
		// The path is relative to the working directory and ".png" is appended.
		File.WriteAllBytes(name + ".png", bytes);

        // clear
        Object.Destroy(image);
        Object.Destroy(renderTexture);

        
	}

}
