/*
 * Turns any object into an XML string with XmlSerializer, built from its runtime type, so a null
 * argument throws at GetType.
 */
using System.Xml.Serialization;
using System.IO;

public static class Serialize
{
    public static string SerializeObject<T>(this T toSerialize)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());

        using (StringWriter textWriter = new StringWriter())
        {
            xmlSerializer.Serialize(textWriter, toSerialize);
            return textWriter.ToString();
        }
    }


}
