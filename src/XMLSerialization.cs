/*
 * Extension methods that turn any object into an XML string with XmlSerializer and parse such a
 * string back into T.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public static class XMLSerialization
{
	public static string ToXML(this Object aObject)
	{
		XmlSerializer serializer = new XmlSerializer(aObject.GetType());
		StringWriter writer = new StringWriter();
		serializer.Serialize(writer, aObject);

		return writer.ToString();
	}

	public static T FromXML<T>(this string aXMLString) where T : class
	{
		T obj = null;

		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StringReader reader = new StringReader(aXMLString);

		XmlReaderSettings settings = new XmlReaderSettings();
		// With no resolver, external references in the input are not fetched during reading.
		settings.XmlResolver = null;
		XmlReader xmlReader = XmlReader.Create(reader, settings);

		// The as cast yields null instead of throwing when the result isn't a T.
		obj = serializer.Deserialize(xmlReader) as T;

		return obj;
	}
}
