/*
 * Tests the Excel reading in AddExcelClass and the web app's upload, listing and export flow end
 * to end. LibraryTests builds .xls files in memory with NPOI and .xlsx files on disk with
 * ClosedXML. It then checks how GetUsers and GetDataView turn rows into values. WebTests runs the
 * whole app in the Production environment and reuses the Xls helper to build multipart upload
 * bodies.
 */
using ClosedXML.Excel;
using ExcelExample.Excel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using NPOI.HSSF.UserModel;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// Each inner array becomes one row of "Sheet1", with its strings filling columns from 0; for
    /// example, Xls(["a","b"],["c"]) gives row 0 with two cells and row 1 with one.
    /// </summary>
    public static byte[] Xls(params string[][] rows)
    {
        var workbook = new HSSFWorkbook();
        var sheet = workbook.CreateSheet("Sheet1");
        foreach (var (index, cells) in rows.Index())
        {
            var row = sheet.CreateRow(index);
            foreach (var (column, value) in cells.Index())
                row.CreateCell(column).SetCellValue(value);
        }
        var stream = new MemoryStream();
        workbook.Write(stream);
        return stream.ToArray();
    }

    /// <summary>
    /// Returns the temp file name with ".xlsx" appended, after the callback fills a single
    /// default-named worksheet.
    /// </summary>
    static string Xlsx(Action<IXLWorksheet> fill)
    {
        var path = Path.GetTempFileName() + ".xlsx";
        using var workbook = new XLWorkbook();
        fill(workbook.AddWorksheet());
        workbook.SaveAs(path);
        return path;
    }

    [Fact]
    public void GetUsersReadsTheRowsBelowTheHeader()
    {
        // Row 1 is the header and row 2 fills columns A and D only, so the empty B and C are
        // expected to come back as "" and the number 42 as the string "42".
        var path = Xlsx(sheet => { sheet.Cell(1, 1).Value = "Name"; sheet.Cell(2, 1).Value = "Ann"; sheet.Cell(2, 4).Value = 42; });
        var user = Assert.Single(new AddExcelClass().GetUsers(path));
        Assert.Equal(("Ann", "", "42"), (user.Name, user.Family, user.Number));
        // A sheet with no cells is expected to yield no users.
        Assert.Empty(new AddExcelClass().GetUsers(Xlsx(sheet => { })));
    }

    [Fact]
    public void GetDataViewReadsSheet1FromA1ToColumnD()
    {
        var path = Path.GetTempFileName() + ".xls";
        // The first row has five cells, so column E should be dropped, while the second row fills
        // column A only.
        File.WriteAllBytes(path, Xls(["A", "B", "C", "D", "E"], ["last"]));
        var view = new AddExcelClass().GetDataView(path)!;
        Assert.Equal(2, view.Count);
        Assert.Equal(["A", "B", "C", "D"], view[0].Row.ItemArray);
        // Cells missing from a short row are expected as DBNull.
        Assert.Equal(["last", DBNull.Value, DBNull.Value, DBNull.Value], view[1].Row.ItemArray);
    }
}

public class ProductionFactory : WebApplicationFactory<Program>
{
    /// <summary>
    /// Outside Development, Program installs the /Home/Error handler, which the broken-upload test
    /// relies on.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseEnvironment("Production");
}

public class WebTests(ProductionFactory factory) : IClassFixture<ProductionFactory>
{
    readonly HttpClient client = factory.CreateClient();

    [Theory]
    [InlineData("/", "name=\"file\"")]
    [InlineData("/Home/Privacy", "Privacy")]
    public async Task PageOpens(string url, string text) => Assert.Contains(text, await client.GetStringAsync(url));

    [Fact]
    public async Task UploadedRowsAreListedAndExported()
    {
        // Unique names let the asserts find these rows among any others the database already
        // holds.
        string[] names = [Guid.NewGuid().ToString(), Guid.NewGuid().ToString()];
        var upload = new MultipartFormDataContent { { new ByteArrayContent(LibraryTests.Xls([names[0], "f", "e", "1"], [names[1], "f", "e", "2"])), "file", "u.xls" } };
        (await client.PostAsync("/Home/UploadExcel", upload)).EnsureSuccessStatusCode();
        // A form without a "file" part is expected to be rejected with 400.
        Assert.Equal(400, (int)(await client.PostAsync("/Home/UploadExcel", new MultipartFormDataContent { { new StringContent(""), "other" } })).StatusCode);
        var page = await client.GetStringAsync("/Home/Mydata");
        // The second row's four values are expected as adjacent td cells, in upload order.
        Assert.Contains($"<td>{names[1]}</td><td>f</td><td>e</td><td>2</td>", page);
        Assert.Contains(names[0], page);

        var export = await client.GetAsync("/Home/ExportExcel");
        Assert.Equal(("sample.xls", "application/vnd.ms-excel"), (export.Content.Headers.ContentDisposition!.FileName, export.Content.Headers.ContentType!.MediaType));
        var sheet = new HSSFWorkbook(await export.Content.ReadAsStreamAsync()).GetSheetAt(0);
        // Each uploaded name must appear in column A of some row of the exported first sheet.
        Assert.All(names, name => Assert.Contains(sheet, row => row.GetCell(0).StringCellValue == name));
    }

    [Fact]
    public async Task UploadOfABrokenFileShowsTheErrorPage()
    {
        // A one-byte body is not a readable workbook, so the failure should surface as a 500
        // response showing the error page's request ID.
        var response = await client.PostAsync("/Home/UploadExcel", new MultipartFormDataContent { { new ByteArrayContent([1]), "file", "u.xls" } });
        Assert.Equal(500, (int)response.StatusCode);
        Assert.Contains("Request ID:", await response.Content.ReadAsStringAsync());
    }
}
