/*
 * Turns an .xlsx workbook into generated C# data classes and serialized data files. ProcessExcel
 * reads a temporary copy of the workbook into a DataSet and passes it to AnalyzeExcelData, which
 * walks the sheets. Each sheet goes one of two ways. An ordinary sheet adds a row class and a list
 * wrapper to one combined script and can fill that wrapper from its rows. The SVALUE sheet gets
 * its own script with one field per row. The static fields below carry the current sheet's name,
 * size and field map between these methods, so they must run sheet by sheet in that order.
 */
using Excel;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Reflection;
using System;

public class ExcelProcess
{
    /// <summary>
    /// Sheet name that, compared in upper case, switches a sheet to the single-object path in
    /// DealWithSValue.
    /// </summary>
    public const string SvalueCode = "SVALUE";
    /// <summary>
    /// Gives the file name of the combined script for each DataFileType. Both enum values are
    /// mapped, so the lookup at the end of AnalyzeExcelData finds a key.
    /// </summary>
    public static Dictionary<DataFileType, string> dataTypeToFileName = new Dictionary<DataFileType, string>
    {
        { DataFileType.文档, "AllDataStruct"},
        { DataFileType.本地化文件, "LocalizationStruct"},
    };
    private static string tableName;
    private static string className;
    /// <summary>
    /// Maps field name (row 2) to type name (row 1) for the current sheet. It is rebuilt per sheet
    /// and gives both the generated members and the cell conversions.
    /// </summary>
    private static Dictionary<string, string> paraType = new Dictionary<string, string>();
    /// <summary>
    /// Maps field name to the column index it is read from. Only ordinary sheets fill it.
    /// </summary>
    private static Dictionary<string, int> paraColumn = new Dictionary<string, int>();
    private static int columnNum;
    private static int rowNum;
    /// <summary>
    /// Copies the file to path+"Temp" and reads the copy. File.Copy without overwrite throws if the
    /// destination exists, so a leftover copy is deleted first.
    /// </summary>
    public static void ProcessExcel(string path,bool isOnlyCreateScripts,int tableCounts , DataFileType dataFileType)
    {            
        string copyPath = path +"Temp";
        if (File.Exists(copyPath))
        {
            File.Delete(copyPath);
        }     
        File.Copy(path, path + "Temp");
        using FileStream stream = File.Open(copyPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        // Only the OpenXml (.xlsx) format is read; the whole workbook is loaded into memory before
        // the stream closes and the copy is deleted. Both are closed even if the read throws.
        using IExcelDataReader reader = ExcelReaderFactory.CreateOpenXmlReader(stream);
        DataSet result = reader.AsDataSet();
        stream.Close();
        File.Delete(copyPath);
        AnalyzeExcelData(result , isOnlyCreateScripts, tableCounts, dataFileType);
        Debug.Log("<color=cyan>解析完成 生成数据成功</color>");
    }

    private static void AnalyzeExcelData(DataSet result , bool isOnlyCreateScripts, int tableCounts , DataFileType dataFileType)
    {        
        string allScriptsContent = "";
        // Zero means every sheet. A positive count takes the first N sheets, and a count above
        // Tables.Count throws IndexOutOfRangeException.
        if (tableCounts == 0)
        {
            tableCounts = result.Tables.Count;
        }
        for (int i = 0; i < tableCounts; i++)
        {
            columnNum = result.Tables[i].Columns.Count;
            rowNum = result.Tables[i].Rows.Count;
            tableName = result.Tables[i].TableName;
            // Sheets whose name holds '&' or '(' are skipped entirely and appear in no script or
            // data file.
            if (tableName.Contains('&') || tableName.Contains('('))
                continue;
            // Fresh maps per sheet stop fields of the previous sheet from leaking in. They also
            // stop Add from throwing when two sheets share a field name.
            paraType = new Dictionary<string, string>();
            paraColumn = new Dictionary<string, int>();
            // Ordinary sheet layout: row 0 marks a column as used, row 1 holds its type, row 2 its
            // field name, and data starts at row 3.
            if (tableName.ToUpper() != SvalueCode)
            {                
                className = tableName + "Info";
                DataRowCollection rowCollection = result.Tables[i].Rows;
                // The script text accumulates over all ordinary sheets and is written once at the
                // end, so the combined file holds every sheet's classes.
                allScriptsContent = GetScriptContent(rowCollection , allScriptsContent);
                if (!isOnlyCreateScripts)
                {                   
                    Debug.Log("正在处理" + result.Tables[i].TableName);
                    WriteToData_List(rowCollection);
                }
            }
            else //读取S_Value表
            {
                className = tableName;
                DealWithSValue(result.Tables[i].Rows, isOnlyCreateScripts);
            }
        }
        ScriptCreater.CreateScripts(dataTypeToFileName[dataFileType], allScriptsContent);
    }

    private static string GetScriptContent(DataRowCollection rowCollection ,string content)
    {
        Debug.Log("正在生成" + className);
        for (int i = 0; i < columnNum; i++)
        {
            // A column becomes a field only when its row 0, row 1 and row 2 cells are all
            // non-empty. A repeated field name in row 2 throws from Add.
            if (rowCollection[0][i].ToString() != ""
                && !rowCollection[2][i].ToString().IsNullOrEmpty()
                && !rowCollection[1][i].ToString().IsNullOrEmpty())
            {
                paraType.Add(rowCollection[2][i].ToString(), rowCollection[1][i].ToString());
                paraColumn.Add(rowCollection[2][i].ToString(), i);
            }
        }
        // For a sheet named Enemy this emits class EnemyInfo with one member per field, then
        // AllEnemyStruct holding a List<EnemyInfo> named items.
        content += ScriptCreater.GetContent(className, ScriptCreater.GetParagraphFromParametes(paraType));
        content += "\n\n";
        string generateClass = "	public List<" + className + "> items = new List<" + className + ">();";
        content += ScriptCreater.GetContent(AllStructClassName(tableName), generateClass);
        content += "\n\n";
        return content;
    }
    private static void DealWithSValue(DataRowCollection rowCollection , bool isOnlyCreateScripts)
    {
        // Each stays 0 if no column carries the matching header, so column 0 is read in its place.
        int typeColumn = 0;
        int nameColumn = 0;
        int valueColumn = 0;
        for (int i = 0; i < columnNum; i++)
        {
            // An empty row-0 cell skips this column.
            if (rowCollection[0][i].ToString() == "")
            {
                continue;
            }

            // Row 2 headers TYPE, NAME and VALUE, in any case, locate the columns; other headers
            // are ignored.
            string type = rowCollection[2][i].ToString();
            if (!type.IsNullOrEmpty())
            {
                switch (type.ToUpper())
                {
                    case "TYPE":
                        typeColumn = i;
                        continue;
                    case "NAME":
                        nameColumn = i;
                        continue;
                    case "VALUE":
                        valueColumn = i;
                        continue;
                    default:
                        continue;

                }
            }
        }
        // The SVALUE sheet is transposed: each data row from row 3 becomes one field, named from
        // the NAME column and typed from the TYPE column. Rows with an empty first cell are
        // skipped, and a repeated name throws.
        for (int r = 3; r < rowNum; r++)
        {
            if (rowCollection[r][0].ToString()== "")
                continue;
            paraType.Add(rowCollection[r][nameColumn].ToString(), rowCollection[r][typeColumn].ToString());
        }
        string content = ScriptCreater.GetContent(className, ScriptCreater.GetParagraphFromParametes(paraType));
        ScriptCreater.CreateScripts(className, content);
        if (isOnlyCreateScripts)
            return;
        // Type.GetType resolves only a type already loaded, so the class must exist from an
        // earlier compile. Otherwise it returns null and CreateInstance throws.
        var para = Activator.CreateInstance(Type.GetType(className));
        System.Reflection.FieldInfo[] theFields = para.GetType().GetFields();
        int index = 3;
        Debug.Log(className + "  " + rowNum);
        // Pairs the n-th public field with row 3+n and converts that row's VALUE cell using its
        // TYPE cell.
        foreach (System.Reflection.FieldInfo field in theFields)
        {
            field.SetValue(para, CellDataToObject(rowCollection[index][valueColumn], rowCollection[index][typeColumn].ToString()));
            index++;
        }
        // The object is written twice, as XML and as binary, both under the name "<sheet>_data".
        SerilizationTool.XmlSerilize(para, tableName + "_data");
        SerilizationTool.BinarySerilize(para, tableName + "_data");
    }
    /// <summary>
    /// Fills the All&lt;sheet&gt;Struct wrapper by reflection. It needs both generated classes to
    /// be compiled already and needs paraType and paraColumn filled by GetScriptContent for this
    /// sheet.
    /// </summary>
    private static void WriteToData_List(DataRowCollection rowCollection)
    {
        var allData = Activator.CreateInstance(Type.GetType(AllStructClassName(tableName)));
        List<string> keys = paraType.Keys.ToList();
        object para = Assembly.GetExecutingAssembly().CreateInstance(className);
        // Builds a List<T> over the row class at runtime so typed items can be added through the
        // reflected Add method.
        object list = Activator.CreateInstance(typeof(List<>).MakeGenericType(para.GetType()));
        var addMethod = list.GetType().GetMethod("Add");
        for (int r = 3; r < rowNum; r++)
        {
            // Rows whose first cell is blank or holds only spaces are skipped as empty.
            if (rowCollection[r][0].ToString().Replace(" ", "") == "")
                continue;
            para = Assembly.GetExecutingAssembly().CreateInstance(className);
            System.Reflection.FieldInfo[] theFields = para.GetType().GetFields();
            int count = 0;
            // The count-th field takes the count-th paraType key, whose column comes from
            // paraColumn and whose type from paraType.
            foreach (System.Reflection.FieldInfo field in theFields)
            {
                string key = keys[count];
                // The column is logged plus one, so it reads as a 1-based spreadsheet column.
                Debug.Log(string.Format("当前表：{0}  当前变量：{1}  当前行：{2}  当前列：{3}  读取的内容：{4}", tableName, key, r, paraColumn[key] + 1, rowCollection[r][paraColumn[key]]));
                field.SetValue(para, CellDataToObject(rowCollection[r][paraColumn[key]], paraType[key]));
                count++;
            }
            addMethod.Invoke(list, new object[] { para });
        }
        // Assigns the list to the wrapper's public field items, the name GetScriptContent emits.
        allData.GetType().GetField("items").SetValue(allData, list);
        SerilizationTool.XmlSerilize(allData, tableName + "_data");
        SerilizationTool.BinarySerilize(allData, tableName + "_data");
    }

    /// <summary>
    /// An empty cell gives 0. Any other text must parse as an integer, or int.Parse throws
    /// FormatException.
    /// </summary>
    private static int CellDataToInt(object cellData)
    {
        if (!cellData.ToString().IsNullOrEmpty())        
            return int.Parse(cellData.ToString());     
        else
            return 0;
    }
    /// <summary>
    /// float.Parse uses the current culture, so the decimal separator follows the machine settings.
    /// An empty cell gives 0.
    /// </summary>
    private static float CellDataToFloat(object cellData)
    {
        if (!cellData.ToString().IsNullOrEmpty())
            return float.Parse(cellData.ToString());
        else
            return 0;
    }
    /// <summary>
    /// Type names match case-insensitively, and any unknown type name is read as an int.
    /// </summary>
    private static object CellDataToObject(object cellData, string typeStr)
    {
        switch (typeStr.ToUpper())
        {
            case "STRING":
                return cellData.ToString();
            case "INT":
                return CellDataToInt(cellData);
            case "FLOAT":
                return CellDataToFloat(cellData);
            case "INT[]":
                if (cellData.ToString().IsNullOrEmpty())
                    return new int[0];
                else
                {
                    // Brackets are dropped and ASCII or full-width commas split the values. "[1,
                    // 2，3]" becomes "1", " 2", "3" and then {1,2,3}, since int.Parse accepts
                    // surrounding spaces. A trailing comma leaves an empty piece, which throws.
                    string[] vauleStr = cellData.ToString().Replace("[", "").Replace("]", "").Split(',', '，');
                    var valueInt = new int[vauleStr.Length];
                    for (int i = 0; i < vauleStr.Length; i++)
                    {
                        valueInt[i] = int.Parse(vauleStr[i]);
                    }
                    return valueInt;
                }
            case "FLOAT[]":
                if (cellData.ToString().IsNullOrEmpty())
                    return new float[0];
                else
                {
                    string[] vauleStr = cellData.ToString().Replace("[", "").Replace("]", "").Split(',', '，');
                    var valueFloat = new float[vauleStr.Length];
                    for (int i = 0; i < vauleStr.Length; i++)
                    {
                        valueFloat[i] = float.Parse(vauleStr[i]);
                    }
                    return valueFloat;
                }
            case "STRING[]":
                if (cellData.ToString().IsNullOrEmpty())
                    return new string[0];
                else
                {
                    // Pieces keep their spaces: "[a, b]" gives "a" and " b".
                    return cellData.ToString().Replace("[", "").Replace("]", "").Split(',', '，');
                }
                
            default:
                return CellDataToInt(cellData);
        }                   
    }
    /// <summary>
    /// "Enemy" gives "AllEnemyStruct", the wrapper name used both when generating and when
    /// instantiating.
    /// </summary>
    private static string AllStructClassName(string name)
    {
        return "All" + name + "Struct";
    }
    /// <summary>
    /// Chooses which combined script file the ordinary sheets are written to.
    /// </summary>
    public enum DataFileType
    {
        文档,
        本地化文件,
    }
}
