namespace KwlInbetriebnahme.Generic
{
    using System.IO;
    using System.Xml.Serialization;

    public static class DeepCloneExtension
    {
        /// <summary>
        /// Returns a deep copy made by XML serialization; a binary copy would fail on the
        /// PropertyChanged handlers the objects hold.
        /// </summary>
        public static T DeepClone<T>(this T source)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, source);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
