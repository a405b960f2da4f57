/*
 * Defines the five quality levels and the shader settings each one carries, and converts those
 * settings to and from XML. QualityManager builds each level's node path from GetQualityName, then
 * fills that level's QualityAttributes through ReadAttributes. WriteAttribute emits the same
 * element and attribute names, so its output reads back with the same values.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;
using TextureBlending = AdvTex4.TerrainTextureBlending;

namespace AdvTex4
{
	public static class QualityTypes
	{
		//Quality ENUM defines a list of settings you want to change (mainly terrainpropertys enum). This list must match the order of the enum in the terrain scripty script - the order of the XML in the settings file must also match
		public enum Quality
		{
			/// <summary>
			/// The enum values index the QualityManager attribute array and the GUI selection
			/// grids, so their order matters; GetQualityName drops the leading underscore.
			/// </summary>
			_VeryLow,
			_Low,
			_Medium,
			_High,
			_VeryHigh
		}
		
		//this is the list of properties that will be adjusted within the shader
		public struct QualityAttributes
		{
			public TextureBlending.Displacement m_displacement;
			public bool m_depthBlending;
			public bool m_selfShadowing;
			public float m_displacementCutoff;
		}
		
		static public void WriteAttribute(XmlDocument document, XmlNode root, QualityAttributes attribute)
	    {
	        XmlNode child = document.CreateElement("Displacement");

	        XmlAttribute type = document.CreateAttribute("Type");
	        type.Value = attribute.m_displacement.ToString();
	        child.Attributes.Append(type);

	        XmlAttribute length = document.CreateAttribute("Distance");
	        length.Value = attribute.m_displacementCutoff.ToString(CultureInfo.InvariantCulture);
	        child.Attributes.Append(length);
	        
	        root.AppendChild(child);
	        
	 		child = document.CreateElement("DepthBlend");
	        // Booleans are written as "True" or "False". ReadAttributes matches "True" exactly, so
	        // any other text reads back as false.
	        child.InnerText = (attribute.m_depthBlending) ? "True" : "False";
	        
	        root.AppendChild(child);
	        
	        child = document.CreateElement("SelfShadowing");
	        child.InnerText = (attribute.m_selfShadowing) ? "True" : "False";
	        
	        root.AppendChild(child);
		}

		static public void ReadAttributes(XmlNodeList nodes, ref QualityAttributes attribute)
		{
	        foreach (XmlNode child in nodes)
			{
				if(child.Name == "Displacement")
				{
					// A Type value not in this list leaves m_displacement as it was before.
					switch(child.Attributes["Type"].Value)
					{
						case "Tessellation":
							attribute.m_displacement = TextureBlending.Displacement.Tessellation;
							break;
						case "POM":
							attribute.m_displacement = TextureBlending.Displacement.POM;
							break;
						case "Relief":
							attribute.m_displacement = TextureBlending.Displacement.Relief;
							break;
						case "Parallax":
							attribute.m_displacement = TextureBlending.Displacement.Parallax;
							break;
						case "None":
							attribute.m_displacement = TextureBlending.Displacement.None;
							break;
					}
					
					// Parsed with the invariant culture to match how WriteAttribute writes it, so
					// a value such as 0.5 reads the same under any locale.
					attribute.m_displacementCutoff = float.Parse(child.Attributes["Distance"].Value, CultureInfo.InvariantCulture);
				}
				else if(child.Name == "DepthBlend")
					attribute.m_depthBlending = ((child.InnerText == "True") ? true : false);
				else if(child.Name == "SelfShadowing")
					attribute.m_selfShadowing = ((child.InnerText == "True") ? true : false);
			}
		}
		
		static public string GetQualityName(int num)
		{
			Quality q = (Quality)num;
			// For example, 2 becomes _Medium and then Medium, which is the element name looked up
			// under QualitySettings.
			string name = q.ToString().Substring(1);
	
			return name;
		}
	}
}
