/*
 * Switches the renderer among a list of materials by index or name. The chosen index is kept even
 * while Locked stops the renderer from being updated.
 */
using UnityEngine;

public class MultiMaterialManager : MonoBehaviour
{
    public Material [] m_materialList;
    
    private int        m_curMaterial;
    private bool       m_locked;

    // Use this for initialization
    void
    Start()
    {
        m_curMaterial = 0;
    }

    // Update is called once per frame
    void 
    Update()
    {

    }

    public void
    IncrementMaterial()
    {
        // The index is clamped to the last entry, so repeated increments stop there. With three
        // materials, the index goes 1, 2, 2.
        m_curMaterial = Mathf.Clamp(++m_curMaterial, 0, m_materialList.Length-1);

        if(!m_locked)
        {
            renderer.material = m_materialList[m_curMaterial];        
        }
    }

    public void
    SetMaterial(int nMat)
    {
        // Out-of-range indices clamp, so -1 selects the first material and 10 with three materials
        // selects the last.
        m_curMaterial = Mathf.Clamp(nMat, 0, m_materialList.Length-1);
    
        if(!m_locked)
        {
            renderer.material = m_materialList[m_curMaterial];
        }
    }

    public void
    SetMaterial(string matName)
    {
        // Names must match exactly and the first match wins. An unmatched name changes nothing.
        for(int i=0; i<m_materialList.Length; ++i)
        {
            if(m_materialList[i].name == matName)
            {
                m_curMaterial = i;
                
                if(!m_locked)
                {
                    renderer.material = m_materialList[m_curMaterial];
                }
                break;
            }
        }
    }

    public bool
    Locked
    {
        get
        {
            return m_locked;
        }

        set
        {
            m_locked = value;
        }
    }

    /// <summary>
    /// Returns the remembered material, which can differ from the renderer's material while Locked
    /// is set.
    /// </summary>
    public Material
    CurrentMaterial
    {
        get
        {
            return m_materialList[m_curMaterial];
        }
    }

    public int
    CurrentMaterialIdx
    {
        get
        {
            return m_curMaterial;
        }

        set
        {
            SetMaterial(value);
        }
    }
}
