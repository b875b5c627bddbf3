/*
 * Checks the spreadsheet importer and the data it feeds. The first test compares the project
 * workbook with the files the import left behind and with the sizes, keys and ordering of the
 * DBase registries. The second writes a small workbook with Xlsx, imports it into its own folder,
 * and checks how sheet names, blank rows and cells, type names and full-width commas are handled.
 * Rows and Distinct expect three header rows, the third holding field names, with data after them.
 * The last test checks that each GameConfigData preset assigns all seven flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using UnityEngine;
using Xunit;

public class TablesTests
{
    /// <summary>
    /// AsDataSet yields one DataTable per sheet, named after that sheet; the stream is closed once
    /// the set is built.
    /// </summary>
    static DataSet ReadWorkbook(string path)
    {
        using var s = File.OpenRead(path);
        return Excel.ExcelReaderFactory.CreateOpenXmlReader(s).AsDataSet();
    }

    /// <summary>
    /// Skips the three header rows and any row whose first cell is blank. With unlessPositive it
    /// also drops rows whose named column holds a positive integer, so a versionLock of 1 is
    /// dropped while blank or 0 is kept. A non-integer in that column makes int.Parse throw.
    /// </summary>
    static List<DataRow> Rows(DataSet set, string sheet, string unlessPositive = null)
    {
        var t = set.Tables[sheet];
        int col = unlessPositive == null ? -1 : Enumerable.Range(0, t.Columns.Count).First(i => t.Rows[2][i].ToString() == unlessPositive);
        return t.Rows.Cast<DataRow>().Skip(3).Where(r => r[0].ToString().Trim() != ""
            && (col < 0 || r[col].ToString() == "" || int.Parse(r[col].ToString()) <= 0)).ToList();
    }

    /// <summary>
    /// Counts the distinct values of the named field among the given rows, which gives the expected
    /// number of groups in a ByType registry.
    /// </summary>
    static int Distinct(List<DataRow> rows, DataTable t, string field)
    {
        int col = Enumerable.Range(0, t.Columns.Count).First(i => t.Rows[2][i].ToString() == field);
        return rows.Select(r => r[col].ToString()).Distinct().Count();
    }

    [Fact]
    public void ImportedWorkbookFillsEveryTableAndRegistry()
    {
        TestGame.Touch();
        var wb = ReadWorkbook(TestGame.Workbook);
        var sheets = wb.Tables.Cast<DataTable>().Select(t => t.TableName).ToList();
        Assert.Equal(new[] { "CharLvl", "Monster", "Passive", "Role", "SAM", "SValue", "Spawner", "Trait", "Weapon", "WeaponLevel" }, sheets.OrderBy(n => n, StringComparer.Ordinal));
        // Every sheet leaves a bytes file in streaming assets and an xml copy under Temp.
        foreach (var s in sheets)
        {
            Assert.True(File.Exists($"{Application.streamingAssetsPath}/{s}_data.bytes"), s);
            Assert.True(File.Exists($"{Application.dataPath}/Temp/{s}_data.xml"), s);
        }
        var script = File.ReadAllText(Application.dataPath + "/Scripts/AllDataStruct.cs");
        // Every sheet except SValue gets an All{name}Struct class; SValue's fields are written to
        // SValue.cs instead, with types taken from the sheet.
        Assert.All(sheets.Where(s => s != "SValue"), s => Assert.Contains($"public class All{s}Struct", script));
        Assert.Contains("public int[] lootBoxRewardCoin;", File.ReadAllText(Application.dataPath + "/Scripts/SValue.cs"));

        Assert.Equal(Rows(wb, "Monster").Count, DBase.AllMonsters.Count);
        Assert.Equal(Enumerable.Range(0, Rows(wb, "Spawner").Count), DBase.AllSpawners.Keys.OrderBy(k => k));
        Assert.All(DBase.AllSpawners.Values, s => Assert.True(s.cycle > 0 && s.atmoCycle > 0));
        // Rows with a positive versionLock are left out of the registry, and the workbook has at
        // least one such weapon.
        var weapons = Rows(wb, "Weapon", "versionLock");
        Assert.True(weapons.Count < Rows(wb, "Weapon").Count);
        Assert.Equal(weapons.Count, DBase.AllWeapons.Count);
        var wl = Rows(wb, "WeaponLevel");
        Assert.Equal(wl.Count, DBase.AllWLevels.Values.Sum(l => l.Count));
        // Each weapon's level list starts at 2, runs without gaps and holds maxLevel - 1 entries.
        // For example, maxLevel 4 gives levels 2, 3 and 4, and a weapon with no list must have
        // maxLevel 1.
        Assert.All(DBase.AllWLevels, p => Assert.Equal(Enumerable.Range(2, p.Value.Count), p.Value.Select(l => l.level)));
        Assert.All(DBase.AllWeapons.Values, w => Assert.Equal(w.maxLevel - 1, DBase.AllWLevels.TryGetValue(w.id, out var l) ? l.Count : 0));
        Assert.Equal(Rows(wb, "Role", "versionLock").Count, DBase.AllRoles.Count);
        var passives = Rows(wb, "Passive");
        Assert.Equal(passives.Count, DBase.AllPassive.Count);
        Assert.Equal(Distinct(passives, wb.Tables["Passive"], "type"), DBase.AllPassiveByType.Count);
        // Passive and trait groups are numbered from level 1 without gaps, in list order.
        Assert.All(DBase.AllPassiveByType.Values, l => Assert.Equal(Enumerable.Range(1, l.Count), l.Select(p => p.level)));
        Assert.Contains(DBase.AllPassive.Values, p => p.isFill > 0);
        var traits = Rows(wb, "Trait");
        Assert.Equal(traits.Count, DBase.allTraits.Count);
        Assert.Equal(Distinct(traits, wb.Tables["Trait"], "type"), DBase.allTraitByType.Count);
        Assert.All(DBase.allTraitByType.Values, l => Assert.Equal(Enumerable.Range(1, l.Count), l.Select(t => t.talentLevel)));
        Assert.Equal(Rows(wb, "CharLvl").Count, DBase.allCharLevels.Count);
        Assert.Equal(Rows(wb, "SAM").Count, DBase.allSAMName.Count);
        Assert.All(DBase.allSAMName.Values, s => Assert.InRange(s.type, 1, 2));

        var sv = Rows(wb, "SValue");
        // SValue has one row per public field. Each value is printed back, with arrays as [a,b,c],
        // and must equal the cell text once full-width commas become ASCII ones, so "[3，4,5]"
        // compares as "[3,4,5]".
        Assert.Equal(typeof(SValue).GetFields().Length, sv.Count);
        foreach (var r in sv)
        {
            var v = typeof(SValue).GetField(r[1].ToString()).GetValue(DBase.SValue);
            var text = v is IEnumerable e ? "[" + string.Join(",", e.Cast<object>()) + "]" : Convert.ToString(v, CultureInfo.CurrentCulture);
            Assert.Equal(r[2].ToString().Replace("，", ","), text);
        }

        // Reflection-built registries follow naming rules: Weapon_ plus weapon id,
        // CharacterModifier plus role id, SpecialSpawner plus monster id. Subset takes the
        // superset first, so every weapon needs a function class, while modifier and
        // special-spawner ids only need to exist among roles and monsters.
        Assert.All(DBase.allWeaponFuncs, p => Assert.Equal("Weapon_" + p.Key, p.Value.GetType().Name));
        Assert.Subset(DBase.allWeaponFuncs.Keys.ToHashSet(), DBase.AllWeapons.Keys.ToHashSet());
        // There is one modifier per AttriType value, keyed by its own type, and every type used by
        // a passive or trait must have one.
        Assert.Equal(Enum.GetValues<AttriType>().Length, DBase.allFuncModifiers.Count);
        Assert.All(DBase.allFuncModifiers, p => Assert.Equal(p.Key, p.Value.AttriType));
        Assert.All(DBase.AllPassive.Values.Select(p => p.AttriType).Concat(DBase.allTraits.Values.Select(t => t.AttriType)),
            a => Assert.True(DBase.allFuncModifiers.ContainsKey(a)));
        Assert.All(DBase.allCharModifiers, p => Assert.Equal("CharacterModifier" + p.Key, p.Value.GetType().Name));
        Assert.Subset(DBase.AllRoles.Keys.ToHashSet(), DBase.allCharModifiers.Keys.ToHashSet());
        Assert.Equal(new[] { 2001, 2002, 2003 }, DBase.allSpecialSpanwer.Keys.OrderBy(k => k));
        Assert.All(DBase.allSpecialSpanwer, p => Assert.Equal("SpecialSpawner" + p.Key, p.Value.GetType().Name));
        Assert.Subset(DBase.AllMonsters.Keys.ToHashSet(), DBase.allSpecialSpanwer.Keys.ToHashSet());
        // ADEvent must map to exactly one timer, and it must be an AdEventTimer.
        Assert.IsType<AdEventTimer>(Assert.Single(DBase.allTimerFuncs, p => p.Key == "ADEvent").Value);
    }

    /// <summary>
    /// Writes a minimal OpenXML package: a workbook listing the sheets, relations mapping ids s0,
    /// s1 and so on to worksheet parts, and one part per sheet. Strings become inline strings and
    /// empty strings are left out; other values are written in invariant culture. Column letters
    /// come from 'A' + index, so only 26 columns fit.
    /// </summary>
    static void Xlsx(string path, params (string name, object[][] rows)[] sheets)
    {
        const string ns = "xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"";
        using var z = ZipFile.Open(path, ZipArchiveMode.Create);
        void W(string entry, string xml) { using var w = new StreamWriter(z.CreateEntry(entry).Open()); w.Write(xml); }
        W("xl/workbook.xml", $"<workbook {ns}><sheets>" + string.Concat(sheets.Select((s, i) => $"<sheet name=\"{SecurityElement.Escape(s.name)}\" sheetId=\"{i + 1}\" r:id=\"s{i}\"/>")) + "</sheets></workbook>");
        W("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" + string.Concat(sheets.Select((s, i) =>
            $"<Relationship Id=\"s{i}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/s{i}.xml\"/>")) + "</Relationships>");
        for (int i = 0; i < sheets.Length; i++)
            W($"xl/worksheets/s{i}.xml", $"<worksheet {ns}><sheetData>" + string.Concat(sheets[i].rows.Select((row, r) => $"<row r=\"{r + 1}\">" + string.Concat(row.Select((v, c) =>
                v is string s ? (s == "" ? "" : $"<c r=\"{(char)('A' + c)}{r + 1}\" t=\"inlineStr\"><is><t xml:space=\"preserve\">{SecurityElement.Escape(s)}</t></is></c>")
                : $"<c r=\"{(char)('A' + c)}{r + 1}\"><v>{Convert.ToString(v, CultureInfo.InvariantCulture)}</v></c>")) + "</row>")) + "</sheetData></worksheet>");
    }

    [Fact]
    public void ImporterCellRules()
    {
        TestGame.Touch();
        // The import goes to its own folder; the data path variable and the SerilizationTool paths
        // are saved and restored in finally, so later tests read the project tables.
        var dir = Path.Combine(TestGame.Root, "cells");
        var shared = (data: Environment.GetEnvironmentVariable("UNITY_DATA_PATH"), bytes: SerilizationTool.StreamingFilePath, xml: SerilizationTool.xmlFilePath);
        try
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dir);
            SerilizationTool.StreamingFilePath = Application.streamingAssetsPath;
            SerilizationTool.xmlFilePath = dir + "/Temp";
            Program.Import(MakeBook(dir));
            // Only SAM and SValue are written; the sheets with extra characters after Monster and
            // Role produce nothing, not even struct code.
            Assert.Equal(new[] { "SAM_data.bytes", "SValue_data.bytes" }, Directory.GetFiles(dir + "/assets").Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            Assert.True(File.Exists(dir + "/Temp/SAM_data.xml"));
            Assert.Contains("public class SAMInfo", File.ReadAllText(dir + "/Scripts/AllDataStruct.cs"));
            Assert.DoesNotContain("Monster", File.ReadAllText(dir + "/Scripts/AllDataStruct.cs"));

            Assert.True(SerilizationTool.HasBinaryFile("SAM_data", dir + "/assets") && SerilizationTool.HasBinaryFile("SValue_data"));
            var sam = SerilizationTool.BinaryDeSerilize<AllSAMStruct>("SAM_data", dir + "/assets").items;
            // Row 8 keeps an empty name, and its blank int reads as 0; the row whose id is only
            // spaces is skipped.
            Assert.Equal(new[] { (7, "a b", 2), (8, "", 0) }, sam.Select(s => (s.id, s.name, s.type)));

            var sv = SerilizationTool.BinaryDeSerilize<SValue>("SValue_data", dir + "/assets");
            // Blank int cells become 0, including adInterval whose type is written as INT;
            // lootBoxRewardCoin parses despite its full-width comma.
            Assert.Equal((4, 0, 0.25f, 7, 0), (sv.maxWeapons, sv.maxPassive, sv.expDropRate, sv.adGold, sv.adInterval));
            Assert.Equal(new[] { 3, 4, 5 }, sv.lootBoxRewardCoin);
            Assert.Equal(new[] { 0.5f, 2f }, sv.levelUpPara);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", shared.data);
            SerilizationTool.StreamingFilePath = shared.bytes;
            SerilizationTool.xmlFilePath = shared.xml;
        }
        // With the paths restored, the project's SAM_data is read again and its item count matches
        // the registry.
        Assert.Equal(DBase.allSAMName.Count, SerilizationTool.BinaryDeSerilize<AllSAMStruct>("SAM_data").items.Count);
    }

    static string MakeBook(string dir)
    {
        Directory.CreateDirectory(dir);
        var path = dir + "/cells.xlsx";
        object[] head = { "说明", "说明", "说明" };
        Xlsx(path,
            ("Monster&old", new[] { head, new object[] { "int", "int", "int" }, new object[] { "a", "b", "c" }, new object[] { 1, 2, 3 } }),
            ("SAM", new[] { head, new object[] { "int", "string", "int" }, new object[] { "id", "name", "type" },
                new object[] { 7, "a b", 2 }, new object[] { 8, "", "" }, new object[] { "  ", "x", 1 } }),
            ("Role(旧)", new[] { head, new object[] { "int", "int", "int" }, new object[] { "a", "b", "c" }, new object[] { 1, 2, 3 } }),
            ("SValue", new[] { head, new object[] { "string", "string", "string" }, new object[] { "TYPE", "NAME", "VALUE" },
                new object[] { "int", "maxWeapons", 4 }, new object[] { "int", "maxPassive", "" }, new object[] { "int[]", "lootBoxRewardCoin", "[3，4,5]" },
                new object[] { "float[]", "levelUpPara", "[0.5,2]" }, new object[] { "float", "expDropRate", 0.25 },
                new object[] { "int", "adGold", 7 }, new object[] { "INT", "adInterval", "" } }));
        return path;
    }

    [Fact]
    public void ConfigPresetsSetEveryFlag()
    {
        // Each preset is paired with its expected flags, in the order they are compared below.
        var presets = new (Action<GameConfigData> set, bool[] flags)[]
        {
            (c => c.SetReleaseMode(), new[] { true, false, false, false, true, true, true }),
            (c => c.SetMobileDebugMode(), new[] { true, true, false, false, true, true, true }),
            (c => c.SetDevMode(), new[] { false, true, false, false, false, false, true }),
            (c => c.SetEditorDebugMode(), new[] { false, true, true, false, false, false, false }),
        };
        foreach (var (set, flags) in presets)
            foreach (var start in new[] { false, true })
            {
                var c = ScriptableObject.CreateInstance<GameConfigData>();
                // Starting from all false and from all true shows each preset sets every flag
                // rather than leaving one as it was; packageUSE must come through unchanged.
                c.isTutorial = c.isCheatToolAllowed = c.isRecordTimer = c.isCreateNewSaveData = c.isADActive = c.isShuShuActive = c.isEncryptSaveData = start;
                c.packageUSE = GameConfigData.PackageUse.其他发行测试;
                set(c);
                Assert.Equal(flags, new[] { c.isTutorial, c.isCheatToolAllowed, c.isRecordTimer, c.isCreateNewSaveData, c.isADActive, c.isShuShuActive, c.isEncryptSaveData });
                Assert.Equal(GameConfigData.PackageUse.其他发行测试, c.packageUSE);
            }
    }
}
