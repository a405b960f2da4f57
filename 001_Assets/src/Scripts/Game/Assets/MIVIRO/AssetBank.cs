/*
 * Holds a serialized array of assets of one type and hands out one per SelectNext call. Picks go
 * either in order with wraparound or at random without repeating the previous pick. Subclasses
 * only fix the asset type.
 */
using System;

using UnityEngine;

namespace MIVIRO
{
    public abstract class AssetBank<T> : ScriptableObject
    {
		[SerializeField]
        private T[] m_assets;

        [SerializeField]
        private AssetBankSelectMode m_selectMode = AssetBankSelectMode.Random;

        /// <summary>
        /// Index of the last pick, kept between calls; -1 means nothing has been picked yet, and
        /// the field is not serialized.
        /// </summary>
        private int m_assetsIndex = -1;

        protected AssetBank()
        {
        }

        public T SelectNext()
        {
            // An empty bank yields default(T) and a one-asset bank always yields that asset, so
            // the random redraw below always has a second index to land on.
            if (m_assets.Length == 0)
            {
                return default(T);
            }
            else if (m_assets.Length == 1)
            {
                return m_assets[0];
            }

            switch (m_selectMode)
            {
                case AssetBankSelectMode.Linear:
                {
                    // With three assets the picks run 0, 1, 2, 0, 1, and so on.
                    m_assetsIndex = m_assetsIndex + 1 < m_assets.Length ? m_assetsIndex + 1 : 0;
                    break;
                }
                case AssetBankSelectMode.Random:
                {
                    // The integer Random.Range excludes its upper end. Redrawing until the index
                    // differs means two calls in a row never return the same asset.
                    int oldIndex = m_assetsIndex;
                    do
                    {
                        m_assetsIndex = UnityEngine.Random.Range(0, m_assets.Length);
                    } while (m_assetsIndex == oldIndex);
                    break;
                }
                default:
                {
                    throw new NotImplementedException();
                }
            }
            
            return m_assets[m_assetsIndex];
        }

        protected virtual void OnEnable()
        {
            // Swaps a null array for an empty one so that SelectNext's Length checks have an array
            // to read.
            if (m_assets == null)
            {
                m_assets = new T[0];
            }
        }
    }
}
