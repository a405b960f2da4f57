/*
 * Carries the level index that MenuList copies onto each created row.
 */
using UnityEngine;

public class MenuListSelection : MonoBehaviour
{
    public int m_levelIndex;
}
