/*
 * Full-screen image effect that runs the camera image through a material. It also makes the camera
 * produce a depth texture for that material. It runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Fog : MonoBehaviour
{
    [SerializeField] private Material material;

    private void Start()
    {
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // With no material set, nothing is blitted.
        if (material != null)
        {
            Graphics.Blit(source, destination, material);
        }
    }
}
