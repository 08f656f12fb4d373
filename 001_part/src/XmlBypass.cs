using System;
using System.Xml;

/// <summary>
/// Reads values from XML nodes the way XmlSerializer writes them, whatever the device's culture.
/// </summary>
public static class XmlBypass
{
	/// <summary>
	/// The attribute's text as a float in XML's invariant form (e.g. "0.5", "INF"); throws for a
	/// missing attribute or text that is not a number.
	/// </summary>
	public static float GetFloat(XmlAttribute attribute)
	{
		return XmlConvert.ToSingle(attribute.InnerText);
	}
}
