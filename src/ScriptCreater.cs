/*
 * Generates C# source text. GetParagraphFromParametes turns name-to-type pairs into public field
 * lines, GetContent wraps text in a Serializable class, and CreateScripts writes it to a file
 * under the project's Scripts folder with using lines prepended.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class ScriptCreater
{
    public static void CreateScripts(string fileName, string content)
    {
        // File.WriteAllText overwrites an existing file of the same name and throws if the Scripts
        // folder does not exist.
        string filePath = Application.dataPath + "/Scripts/" + fileName + ".cs";
        content = "using System.Collections.Generic;" + "\n" + "using System;" + "\n" + "\n" + content;
        File.WriteAllText(filePath, content, Encoding.UTF8);
    }

    public static string GetParagraphFromParametes(Dictionary<string, string> parameters)
    {
        var sb = new StringBuilder();
        if (parameters != null && parameters.Count > 0)
        {
            foreach (var kvp in parameters)
            {
                // Key is the field name and Value its type, so hp mapped to int gives a tab then
                // public int hp;. A null or empty dictionary gives an empty string.
                sb.AppendFormat("\tpublic {0} {1};", kvp.Value, kvp.Key);
                sb.AppendLine();
            }
        }

        return sb.ToString();
    }

    public static string GetContent(string className, string theContent)
    {
        var sb = new StringBuilder();
        sb.AppendLine("[Serializable]");
        sb.AppendFormat("public class {0}", className);
        sb.AppendLine();
        sb.AppendLine("{");
        sb.AppendLine(theContent);
        sb.AppendLine("}");
        return sb.ToString();
    }
}
