/*
 * Scrolls one material's texture offset by uvAnimationRate units per second. The offset builds up
 * every LateUpdate, even while hidden, but is written only when the renderer is enabled and
 * visible. Renderer.materials returns per-renderer instances, which OnDestroy destroys.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ScrollingUVs : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1f, 0f);
    public string textureName = "_MainTex";

    private Renderer m_renderer;
    private Material[] m_materials;
    private Vector2 m_uvOffset;

    // Use this for initialization
    void Start()
    {
        m_renderer = gameObject.GetComponent<Renderer>();
        m_materials = m_renderer.materials;
        m_uvOffset = Vector2.zero;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        m_uvOffset += (uvAnimationRate * Time.deltaTime);

        if (m_renderer.enabled && m_renderer.isVisible)
        {
            // materialIndex must lie inside the materials array.
            m_materials[materialIndex].SetTextureOffset(textureName, m_uvOffset);
        }
    }

    void OnDestroy()
    {
        if(m_materials != null)
        {
            for (int i = 0; i < m_materials.Length; i++)
            {
                Destroy(m_materials[i]);
            }

            m_materials = null;
        }           
        m_renderer = null;
    }
}
