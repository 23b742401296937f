// Stand-in for System.Data.OleDb and the Microsoft.ACE.OLEDB.12.0 provider (Windows only): what GetDataView
// calls, reading the .xls through NPOI as with HDR=NO;IMEX=1: columns F1, F2, ..., every row, cells as text.
using System.Data.Common;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace System.Data.OleDb;

public class OleDbConnectionStringBuilder : DbConnectionStringBuilder
{
    public string Provider { set => this["Provider"] = value; }
    public string DataSource { set => this["Data Source"] = value; }
}

public class OleDbConnection(string connectionString) : IDisposable
{
    internal IWorkbook? Workbook { get; private set; }

    public void Open()
    {
        var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
        using var stream = File.OpenRead((string)builder["Data Source"]);
        Workbook = new HSSFWorkbook(stream);
    }

    public void Dispose() => Workbook?.Close();
}

public class OleDbDataAdapter(string selectCommandText, OleDbConnection connection) : ComponentModel.Component
{
    // "select * from [Sheet1$A1:D]": an end without a row number goes to the sheet's last row.
    public int Fill(DataTable table)
    {
        var range = Regex.Match(selectCommandText, @"\[(.+)\$([A-Z]+\d+):([A-Z]+)(\d*)\]").Groups;
        var sheet = connection.Workbook!.GetSheet(range[1].Value);
        var first = new CellReference(range[2].Value);
        int lastColumn = CellReference.ConvertColStringToIndex(range[3].Value);
        int lastRow = range[4].Value == "" ? sheet.LastRowNum : int.Parse(range[4].Value) - 1;
        for (int column = first.Col; column <= lastColumn; column++)
            table.Columns.Add("F" + (column - first.Col + 1));
        var formatter = new DataFormatter();
        for (int row = first.Row; row <= lastRow; row++)
        {
            var cells = sheet.GetRow(row);
            var values = new object[table.Columns.Count];
            for (int column = first.Col; column <= lastColumn; column++)
                values[column - first.Col] = cells?.GetCell(column) is ICell cell ? formatter.FormatCellValue(cell) : DBNull.Value;
            table.Rows.Add(values);
        }
        return lastRow - first.Row + 1;
    }
}
