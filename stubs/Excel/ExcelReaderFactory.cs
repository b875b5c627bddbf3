// Stand-in for the old ExcelDataReader API (namespace Excel): hands on to ExcelDataReader 3.6 and builds the DataSet itself.
using System;
using System.Data;
using System.IO;

namespace Excel
{
    public interface IExcelDataReader : IDisposable
    {
        DataSet AsDataSet();
        void Close();
    }

    public static class ExcelReaderFactory
    {
        // ExcelDataReader's configuration asks for code page 1252 even for xlsx; .NET has it only through this provider.
        static ExcelReaderFactory() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
            => new OpenXmlReader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
    }

    internal sealed class OpenXmlReader : IExcelDataReader
    {
        private readonly ExcelDataReader.IExcelDataReader reader;
        public OpenXmlReader(ExcelDataReader.IExcelDataReader reader) { this.reader = reader; }

        // One table per sheet named after it; columns Column0..N-1 of type object; every row kept, no header row.
        public DataSet AsDataSet()
        {
            var set = new DataSet();
            reader.Reset();
            do
            {
                var table = new DataTable(reader.Name);
                while (reader.Read())
                {
                    while (table.Columns.Count < reader.FieldCount)
                        table.Columns.Add("Column" + table.Columns.Count, typeof(object));
                    var row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++) row[i] = reader.GetValue(i) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                set.Tables.Add(table);
            } while (reader.NextResult());
            return set;
        }

        public void Close() => reader.Close();
        public void Dispose() => reader.Dispose();
    }
}
