/*
 * Shared helpers for a screen scale factor, randomly tinted colours, and file access inside a
 * Documents folder under Application.persistentDataPath. Every file helper goes through
 * pathForDocumentsFile, which creates that folder on first use and joins the file name onto it.
 * Whole objects are saved and loaded as XML with XmlSerializer.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

public static class Util
{
    public enum EColour
    {
        RED,
        GREEN,
        BLUE,
    }

    public static float PixelScaleRatio
    {
        // Uses dpi/326 when the platform reports a dpi, and screen width/960 otherwise. For
        // example, 163 dpi gives 0.5, and with dpi 0 a screen 480 pixels wide also gives 0.5.
        get { return (Screen.dpi>0f?(Screen.dpi/326f):(Screen.width/960f)); }
    }

    public static Color RandomColour(EColour col, float darkness, float others)
    {
        Color colour;
        colour = new Color();

        // The two channels not chosen share one random level. For example, RED with darkness 0.5
        // and otherLevel = 0.2 gives r 0.5, g 0.1 and b 0.1.
        float otherLevel = Random.Range(0f, others);
        float r = (col == EColour.RED) ? 1f : otherLevel;
        float b = (col == EColour.BLUE) ? 1f : otherLevel;
        float g = (col == EColour.GREEN) ? 1f : otherLevel;

        colour.r = r * darkness;
        colour.g = g * darkness;
        colour.b = b * darkness;

       

        return colour;
    }

    public static void deleteFile(string filename)
    {
        string path = pathForDocumentsFile(filename);

        Debug.Log("deleting : " + path);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void serializeObjectToFile(object obj, string filename)
    {
        string path = pathForDocumentsFile(filename);

        Debug.Log("serializing to : " + path);

        // With append set to false, any existing file is overwritten; the serializer is built from
        // the object's runtime type.
        using (StreamWriter writer = new StreamWriter(path, false))
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            serializer.Serialize(writer, obj);
        }
    }

    public static object deserializeObjectFromFile(string filename, System.Type type)
    {
        string path = pathForDocumentsFile(filename);


        object returnobj;
        // A missing file makes StreamReader throw, so fileExists can be used to test first; type
        // must match the type that was serialized.
        using (StreamReader reader = new StreamReader(path))
        {
            XmlSerializer serializer = new XmlSerializer(type);
            returnobj = serializer.Deserialize(reader);
        }
        return returnobj;
    }

    public static bool fileExists(string filename)
    {
        string path = pathForDocumentsFile(filename);

        return File.Exists(path);
    }

    public static void writeStringToFile(string str, string filename)
    {
        // calculate path for apple and other users
        string path = pathForDocumentsFile(filename);

        // then write
        StreamWriter sw = new StreamWriter(path);
        sw.Write(str);
        sw.Close();
    }
    public static string readStringFromFile(string filename)
    {
        // read
        string path = pathForDocumentsFile(filename);
        StreamReader reader = new StreamReader(path);
        string ret = reader.ReadToEnd();
        reader.Close();
        return ret;
    }

    public static string DocumentPath()
    {
        // calculate path for apple and other users
        return System.IO.Path.Combine(Application.persistentDataPath, "Documents");
    }

    public static string pathForDocumentsFile(string filename)
    {

        string path = DocumentPath();

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return System.IO.Path.Combine(path, filename);
    }
}
