/*
 * Reads user data from an Excel workbook in two independent ways: OleDb returns columns A to D of
 * Sheet1 as a DataView, and ClosedXML maps the first worksheet's rows into UserModel objects. The
 * methods share no state.
 */
using System.Collections.Generic;
using System.Data;
using ExcelExample.Models;
using ClosedXML.Excel;

namespace ExcelExample.Excel;

public class AddExcelClass
{
    // OleDb Example
    public DataView? GetDataView(string path)
    {
        System.Data.OleDb.OleDbConnectionStringBuilder builder = new System.Data.OleDb.OleDbConnectionStringBuilder();
        builder.Provider = "Microsoft.ACE.OLEDB.12.0";
        builder.DataSource = path;
        // HDR=NO returns the first row as data rather than as column names, and IMEX=1 reads
        // mixed-type columns as text.
        builder["Extended Properties"] = "Excel 8.0;HDR=NO;IMEX=1";

        using System.Data.OleDb.OleDbConnection connection =
        new System.Data.OleDb.OleDbConnection(builder.ConnectionString);

        connection.Open();

        using System.Data.OleDb.OleDbDataAdapter adapter =
        new System.Data.OleDb.OleDbDataAdapter("select * from [Sheet1$A1:D]", connection);

        System.Data.DataTable datatable = new System.Data.DataTable();
        adapter.Fill(datatable);
        return datatable.DefaultView;
    }

    // ClosedXML Example
    public List<UserModel> GetUsers(string path)
    {
        List<UserModel> users = new();

        using (var workbook = new XLWorkbook(path))
        {
            IXLWorksheet worksheet = workbook.Worksheet(1);

            // Both are null on an empty sheet, which gives an empty list.
            IXLCell? start = worksheet.FirstCellUsed();
            IXLCell? end = worksheet.LastCellUsed();
            if(start is not null && end is not null)
            {
                int startRow = start.Address.RowNumber;
                int lastRow = end.Address.RowNumber;

                // The first used row is skipped as a header, so used rows 1 to 5 give four users.
                for (int row = startRow + 1; row <= lastRow; row++)
                {
                    UserModel userModel = new();

                    // Columns 1 to 4 are read no matter which column the used range starts in.
                    userModel.Name= worksheet.Cell(row, 1).Value.ToString();
                    userModel.Family = worksheet.Cell(row, 2).Value.ToString();
                    userModel.Email = worksheet.Cell(row, 3).Value.ToString();
                    userModel.Number = worksheet.Cell(row, 4).Value.ToString();

                    users.Add(userModel);
                }
            }
        }
        return users;
    }
}
