/*
 * Static helpers for epoch time, XML byte serialization, sprites and coroutine delays. Bytes from
 * SerializeObject read back through DeserializeObject only when both are given the same Type.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;

public static class PriledexUtils
{
    /// <summary>
    /// DateTime subtraction ignores Kind, so the input is treated as UTC. One second past the epoch
    /// gives 1000, times before the epoch give negative values, and the cast drops fractional
    /// milliseconds.
    /// </summary>
    public static long CalculateEpochMillis(DateTime dateTime)
    {
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var elapsedTime = dateTime - epoch;

        return (long)elapsedTime.TotalMilliseconds;
    }

    public static byte[] SerializeObject(object serializableObject, Type type)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            XmlSerializer serilizer = new XmlSerializer(type);
            serilizer.Serialize(memoryStream, serializableObject);
            return memoryStream.ToArray();
        }
    }

    public static object DeserializeObject(byte[] serilizedBytes, Type type)
    {
        Debug.Log("DeserializeObject" + type);
        XmlSerializer deserializer = new XmlSerializer(type);
        using (MemoryStream memoryStream = new MemoryStream(serilizedBytes))
        using (XmlReader reader = XmlReader.Create(memoryStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
        {
            return deserializer.Deserialize(reader);
        }
    }
    
    public static Sprite CreateSpriteFromTexture(Texture2D texture)
    {
        // The rect covers the whole texture, and the pivot sits at its center.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
    }

    /// <summary>
    /// It yields once on a WaitForSeconds, so it delays only when run by StartCoroutine or yielded
    /// from another coroutine.
    /// </summary>
    public static IEnumerator Wait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
}
