/*
 * Holds one DLC manifest entry, made of an id, an asset bundle file name and scene names, and
 * filled from a JSON object by its constructor.
 */
using UnityEngine;

namespace Miviro.Engine.Dal
{
	public struct DlcRecord
	{
		/// <summary>
		/// A default record has DlcId 0, matching this value; DlcService ignores mount requests
		/// whose record id is not above it.
		/// </summary>
		public const int s_invalidId = 0;

		private const string s_dlcIdKey             = "dlcId";
	    private const string s_assetBundleFileNameKey = "assetBundleFileName";
        private const string s_sceneNamesKey        = "sceneNames";

        private uint    m_dlcIdValue;
        private string  m_assetBundleFileNameValue;
        private string[] m_sceneNamesValue;

        /// <summary>
        /// Chaining to this() zeroes every field first, which a struct constructor needs before it
        /// can call an instance method.
        /// </summary>
        public DlcRecord( JSONObject jsonObject ) : this()
		{
				FromJsonObject( jsonObject );
		}

		public uint DlcId
		{
			get { return this.m_dlcIdValue; }
		    private set { m_dlcIdValue = value; }
		}

        public string AssetBundleFileName
        {
            get { return this.m_assetBundleFileNameValue; }
            private set { m_assetBundleFileNameValue = value; }
        }

        public string[] SceneNames
        {
            get { return this.m_sceneNamesValue; }
            private set { m_sceneNamesValue = value; }
        }

        private void FromJsonObject( JSONObject jsonObject )
        {
            jsonObject.GetField( ref this.m_dlcIdValue,   s_dlcIdKey );
            jsonObject.GetField( ref this.m_assetBundleFileNameValue, s_assetBundleFileNameKey );

            // The sceneNames field must be a JSON list; each element's string is copied in order.
            JSONObject sceneNames = jsonObject.GetField( s_sceneNamesKey );
            this.m_sceneNamesValue = new string[sceneNames.list.Count];
            for( int i = 0; i < sceneNames.list.Count; ++i )
            {
                this.m_sceneNamesValue[i] = sceneNames.list[i].str;
            }
        }
	}
}
