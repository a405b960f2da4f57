using UnityEngine;
using System;
using System.Xml;

namespace AdvTex4
{
	// Attaching the script allows you to change the settings
	[AddComponentMenu("AdvancedTexturing/Quality Manager")]
	public class QualityManager : MonoBehaviour
	{
		// Below this is the handler function that can be prepared for changing quality settings
		public delegate void QualityHandler(object obj, QualityArgs args);
		
		/// <summary>
		/// Carries the chosen level's attributes and the fallback flag to each listener.
		/// </summary>
		public class QualityArgs : EventArgs
		{
			public QualityTypes.QualityAttributes m_attributes;
			public bool m_forceFallback;
			
			public QualityArgs(QualityTypes.QualityAttributes attrib, bool useFallback)
			{
				m_attributes = attrib;
				m_forceFallback = useFallback;
			}
		}
		
		public TextAsset m_qualitySettingsXML; 	//the XML containing the quality settings
		
		// What quality is your terrain? (defaults to very low)
		QualityTypes.Quality m_qualityLevel;
		/// <summary>
		/// Setting either property raises QualityEvent at once, even when the value has not
		/// changed.
		/// </summary>
		public QualityTypes.Quality qualityLevel
		{
			get { return m_qualityLevel; }
			set { m_qualityLevel = value; SetQuality(); }
		}
		
		//does the object want to force the fallback shaders to be used?
		bool m_useFallbackShader = false;
		public bool useFallbackShader
		{
			get { return m_useFallbackShader; }
			set { m_useFallbackShader = value; SetQuality(); }
		}
		
		//this is the list of attributes that are updated
		QualityTypes.QualityAttributes[] m_attributes = new QualityTypes.QualityAttributes[5];
		
		public event QualityHandler QualityEvent;
		
		void Start()
		{
			if(m_qualitySettingsXML == null)
			{
				Debug.Log("No quality settings file exists, quality cannot be changed.");
				return;
			}

			// Listeners are still notified after a failed load. Levels that were not read are sent
			// their default attribute values.
			if(!LoadXMLFile())
			{
				Debug.Log("Error in quality file, quality cannot be changed.");
			}

			//set the listeners to match the desired quality
			SetQuality();
		}
		
		// This function is the preferred way of coupling listeners to the event
		// Pass your listener function into AddListener().
		public static void AddListener(QualityHandler newListener)
		{
			// Uses the first QualityManager found in the scene. With none present, the listener is
			// dropped without notice. Listeners added after Start get nothing until the next
			// change.
			QualityManager mgr = (QualityManager) FindObjectOfType(typeof(QualityManager));
			
			if(mgr == null)
				return;					
			
			mgr.QualityEvent += newListener;
		}
		
		//Load and check the XML file 
		bool LoadXMLFile()
		{
			XmlDocument document = new XmlDocument();
			
			try
			{
				document.LoadXml(m_qualitySettingsXML.text);
			}
			catch(XmlException e)
			{
				Debug.Log("Error loading XML file:" + e.Message);
				m_qualitySettingsXML = null;
				return false;
			}
			
			//for every quality level, read the properties that are needed to decide how to show it
			for(int i = 0; i < 5; ++i)
			{
				XmlNodeList nodes = document.SelectNodes("/QualitySettings/"+QualityTypes.GetQualityName(i) +"/*");
				QualityTypes.ReadAttributes(nodes, ref m_attributes[i]);
			}
			
			return true;
		}
		
		//tell the associated components to update themselves
		void SetQuality()
		{
			// Indexed by the enum value, so m_attributes needs one entry per Quality value, five
			// in all.
			QualityArgs args = new QualityArgs(m_attributes[(int)m_qualityLevel], m_useFallbackShader);
			
			// No listener may have subscribed yet.
			if(QualityEvent != null)
				QualityEvent(this, args);
		}
	}
}
