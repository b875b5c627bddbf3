/*
 * Saves objects to disk and loads them back in three formats: XML through XmlSerializer, binary
 * through BinaryFormatter, and JSON through Json.NET with optional encryption. Each pair of
 * methods builds its file path from a folder, the file name and an extension, and falls back to a
 * default folder when none is passed: the Temp folder under the data path for XML, and the
 * streaming assets folder for binary and JSON writes. Binary reads instead go through
 * GetPathForWWWLoad and a blocking WWW request, so they take a URL-style folder. The JSON methods
 * and HasJsonFile read GameManager's encryption flag on every call and choose the file name from
 * it.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SerilizationTool : MonoBehaviour
{ 
    /// <summary>
    /// Both defaults are read from Unity's Application when the class is first used; reassigning
    /// them redirects every later call that passes no folder.
    /// </summary>
    public static string StreamingFilePath = Application.streamingAssetsPath;
    public static string xmlFilePath = Application.dataPath + "/Temp";

    /// <summary>
    /// 将对象序列化为xml文件
    /// </summary>
    /// <param name="target">要序列化的对象</param>
    /// <param name="fileName">xml文件名</param>
    /// <param name="path"></param>
    public static void XmlSerilize<T>(T target, string fileName, string path = null)
    {
        // A null or empty folder falls back to xmlFilePath, and the file becomes
        // folder/fileName.xml, e.g. folder Temp and name level1 give Temp/level1.xml;
        // FileMode.Create replaces any existing file.
        if (path.IsNullOrEmpty())
        {
            path = xmlFilePath;
        }
        using FileStream fileStream = new FileStream(path + "/" + fileName + ".xml", FileMode.Create, FileAccess.ReadWrite);
        //创建流写入器
        using StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8);
        //创建序列化对象
        XmlSerializer xmlSerializer = new XmlSerializer(target.GetType());
        //序列化操作
        xmlSerializer.Serialize(streamWriter, target);

        // Closing the writer before the stream flushes its buffered UTF-8 text into the file
        // before the stream is released.
        streamWriter.Close();
        fileStream.Close();
    }
    
    /// <summary>
    /// 将xml文件反序列化为对象
    /// </summary>
    /// <param name="fileName">xml文件名</param>
    /// <param name="path">路径</param>
    /// <returns>反序列化出来的对象</returns>
    public static T XmlDeserilize<T>(string fileName, string path = null) where T : class
    {
        if (path.IsNullOrEmpty())
        {
            path = xmlFilePath;
        }
        using FileStream fileStream = new FileStream(path + "/" + fileName + ".xml", FileMode.Open, FileAccess.ReadWrite);

        // The serializer is built from T, not from the stored object, so T has to match the type
        // that was written.
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

        using XmlReader xmlReader = XmlReader.Create(fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
        // The reader prohibits DTDs and has no resolver, so a file containing a DTD throws instead
        // of being expanded, and no external resource is fetched while parsing.
        var returnValues = (T)xmlSerializer.Deserialize(xmlReader);

        fileStream.Close();
        return returnValues;
    }

    /// <summary>
    /// 反序列化二进制数据（适用于不需要加密的文件）
    /// </summary>
    /// <typeparam name="T">反序列化到的数据类型</typeparam>
    /// <param name="fileName">文件名</param>
    /// <param name="path">文件夹路径</param>
    /// <returns></returns>
    public static T BinaryDeSerilize<T>(string fileName, string path = null)
    {
        path = GetPathForWWWLoad(path);
        WWW www = new WWW(path + fileName + ".bytes");
        // Spins on the calling thread until the request finishes, so the method returns
        // synchronously and blocks the frame for the whole load.
        while (!www.isDone) { }
        byte[] fileBytes = www.bytes;
        Debug.Log(fileBytes.Length);
        MemoryStream stream = new MemoryStream();
        BinaryFormatter bf = new BinaryFormatter();
        stream.Write(fileBytes, 0, fileBytes.Length);
        // Write leaves the position at the end of the copied bytes; rewinding to 0 is needed or
        // Deserialize would start reading past the data.
        stream.Seek(0, SeekOrigin.Begin);
        T returnValues = (T)bf.Deserialize(stream);
        stream.Close();
        Debug.Log("读取数据完毕" + returnValues.GetType());
        return returnValues;
    }
    /// <summary>
    /// 序列化二进制文件（适用于经常变动的文件）
    /// </summary>
    /// <typeparam name="T">序列化的数据类型</typeparam>
    /// <param name="seriLizedClass">要序列化的类</param>
    /// <param name="fileName">文件名</param>
    /// <param name="path">文件夹路径</param>
    public static void BinarySerilize<T>(T seriLizedClass, string fileName, string path = null) where T : class
    {
        // Writes folder/fileName.bytes, replacing any existing file; reading it back with
        // BinaryDeSerilize needs the same folder passed, because that method's default is the
        // Const Android location.
        if (path.IsNullOrEmpty())
        {
            path = StreamingFilePath;
        }
        using FileStream file = new FileStream(path + "/" + fileName + ".bytes", FileMode.Create, FileAccess.ReadWrite);
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        binaryFormatter.Serialize(file, seriLizedClass);

        file.Close();
    }

    /// <summary>
    /// 判断是否存在存档
    /// </summary>
    /// <returns></returns>
    public static bool HasBinaryFile(string fileName, string path = null)
    {
        // A folder path, not the URL that WWW loads from: the default is where BinarySerilize
        // writes.
        if (path.IsNullOrEmpty())
        {
            path = StreamingFilePath;
        }
        return File.Exists(path + "/" + fileName + ".bytes");
    }

    /// <summary>
    /// 序列化Json文件
    /// </summary>
    /// <typeparam name="T">序列化的数据类型</typeparam>
    /// <param name="seriLizedClass">要序列化的类</param>
    /// <param name="fileName">文件名</param>
    /// <param name="path">文件夹路径</param>
    public static void JsonSerilize<T>(T seriLizedClass, string fileName, string path = null)
    {
        if (path.IsNullOrEmpty())
        {
            path = StreamingFilePath;
        }
        // Plain saves get a _Debug suffix, so encrypted and unencrypted saves use different files:
        // with encryption off, save becomes save_Debug.json. JsonDeserilize and HasJsonFile apply
        // the same rule, so the flag must have the same value when saving and loading.
        fileName += GameManager.Instance.gameConfig.isEncryptSaveData ? "" : "_Debug";
        using FileStream file = new FileStream(path + "/" + fileName + ".json", FileMode.Create, FileAccess.ReadWrite);
        using StreamWriter streamWriter = new StreamWriter(file, System.Text.Encoding.UTF8);
        // The object is turned into one JSON string first and then encrypted as a whole, so the
        // file holds either readable JSON or EncryptDecipherTool's output.
        var classString = JsonConvert.SerializeObject(seriLizedClass);

        if (GameManager.Instance.gameConfig.isEncryptSaveData)
        {
            classString = EncryptDecipherTool.Encrypt(classString);
        }

        streamWriter.Write(classString);
        streamWriter.Close();

        file.Close();
    }

    /// <summary>
    /// 反序列化Json数据
    /// </summary>
    /// <typeparam name="T">反序列化到的数据类型</typeparam>
    /// <param name="fileName">文件名</param>
    /// <param name="path">文件夹路径</param>
    /// <returns></returns>
    public static T JsonDeserilize<T>(string fileName, string path = null) where T : class
    {
        if (path.IsNullOrEmpty())
        {
            path = StreamingFilePath;
        }

        fileName += GameManager.Instance.gameConfig.isEncryptSaveData ? "" : "_Debug";

        using FileStream file = new FileStream(path + "/" + fileName + ".json", FileMode.Open, FileAccess.ReadWrite);
        using StreamReader streamReader = new StreamReader(file);
        string jsonString = streamReader.ReadToEnd();
        // Decipher has to run before parsing, mirroring the write order in JsonSerilize:
        // serialize, then encrypt.
        if (GameManager.Instance.gameConfig.isEncryptSaveData)
        {
            jsonString = EncryptDecipherTool.Decipher(jsonString);
        }
        var returnValues = JsonConvert.DeserializeObject<T>(jsonString);
        streamReader.Close();
        file.Close();
        Debug.Log("读取数据完毕" + returnValues.GetType());
        return returnValues;
    }

    /// <summary>
    /// 判断是否存在存档
    /// </summary>
    /// <returns></returns>
    public static bool HasJsonFile(string fileName, string path = null)
    {
        // Checks the same path JsonSerilize writes, including the _Debug suffix rule, and logs it
        // so the searched location shows in the console.
        if (path.IsNullOrEmpty())
        {
            path = StreamingFilePath;
        }
        fileName += GameManager.Instance.gameConfig.isEncryptSaveData ? "" : "_Debug";
        string filePath = path + "/" + fileName + ".json";
        Debug.Log("寻找存档路径" + filePath);
        return System.IO.File.Exists(filePath);
    }


    public static string GetPathForWWWLoad(string path)
    {
        if (path.IsNullOrEmpty())
        {
            path = Const.streamAssetFolder_Android;
        }
        else
        {
            // Ends with a separator like the package folder above, as the file name follows.
            path = "file:///" + path + "/";
        }
        return path;
    }

}
