// Stand-in for the ExcelLibrary package, which no registry here serves: only what HomeController calls.
// The .xls (Excel 97-2003) files are read and written through NPOI's HSSF workbook.
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelLibrary.SpreadSheet;

public class Workbook
{
    public List<Worksheet> Worksheets { get; } = new();

    public static Workbook Load(Stream stream)
    {
        var workbook = new Workbook();
        var formatter = new DataFormatter();
        foreach (ISheet sheet in new HSSFWorkbook(stream))
        {
            var worksheet = new Worksheet(sheet.SheetName);
            foreach (IRow row in sheet)
                foreach (ICell cell in row)
                    worksheet.Cells[row.RowNum, cell.ColumnIndex] = new Cell(formatter.FormatCellValue(cell));
            workbook.Worksheets.Add(worksheet);
        }
        return workbook;
    }

    public void Save(Stream stream)
    {
        var file = new HSSFWorkbook();
        foreach (var worksheet in Worksheets)
        {
            var sheet = file.CreateSheet(worksheet.Name);
            foreach (var (index, row) in worksheet.Cells.Rows)
            {
                var sheetRow = sheet.CreateRow(index);
                foreach (var (column, cell) in row.Cells)
                    sheetRow.CreateCell(column).SetCellValue(cell.StringValue);
            }
        }
        file.Write(stream);
    }
}

public class Worksheet(string name)
{
    public string Name { get; } = name;
    public CellCollection Cells { get; } = new();
}

public class CellCollection
{
    internal SortedDictionary<int, Row> Rows { get; } = new();

    public Cell this[int row, int column]
    {
        set => (Rows.TryGetValue(row, out var cells) ? cells : Rows[row] = new()).Cells[column] = value;
    }

    public int LastRowIndex => Rows.Count == 0 ? -1 : Rows.Keys.Last();

    public Row GetRow(int row) => Rows.GetValueOrDefault(row, new());
}

public class Row
{
    internal SortedDictionary<int, Cell> Cells { get; } = new();

    public Cell GetCell(int column) => Cells.GetValueOrDefault(column, new(""));
}

public class Cell(object value)
{
    /// <summary>
    /// This stub keeps only the text of the value, so Save writes every cell as a string;
    /// ExcelLibrary's Cell keeps the original object and saves numbers as numeric cells.
    /// </summary>
    public string StringValue { get; } = value?.ToString() ?? "";
}
