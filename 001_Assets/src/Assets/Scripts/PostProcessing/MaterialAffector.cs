using UnityEngine;

/// <summary>
/// Swaps in a custom material while an event runs. Without a custom material the renderer keeps its
/// material, but the manager is still locked.
/// </summary>
public class MaterialAffector : ObjectEventListener 
{
    [SerializeField]
    protected Material m_customMaterial;

    protected MultiMaterialManager m_multiMaterialMgr;
    protected Material m_defaultMaterial;
		
	// Use this for initialization
	void Start () 
	{
        // Reading renderer.material gives this renderer's own instance. It is the revert target
        // when there is no MultiMaterialManager.
        m_defaultMaterial = renderer.material;

        m_multiMaterialMgr = GetComponent<MultiMaterialManager>();
    }
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	// ObjectEventListener overrides:
	public override void OnEventStart()
    {
        if (m_customMaterial != null && renderer.material != m_customMaterial)
        {
            renderer.material = m_customMaterial;
        }

        // lock the material to this custom material
        if (m_multiMaterialMgr)
        {
            m_multiMaterialMgr.Locked = true;
        }
    }
	public override void OnEventStop()
	{
        // Without a MultiMaterialManager, the material captured at Start is restored. With one,
        // the manager is unlocked before the swap back.
        Material revertTarget = m_defaultMaterial;
        if (m_multiMaterialMgr)
        {
            // if we've got a fancy material manager, we'll need to restore the old material... 
            revertTarget = m_multiMaterialMgr.CurrentMaterial;
            m_multiMaterialMgr.Locked = false;
        }

        if (renderer.material != revertTarget)
        {
            // revert material
            renderer.material = revertTarget;
        }
    }
}
