/*
 * Serves MVC pages that list stored users and move them between the SQLite database and a
 * single-sheet spreadsheet. Each action opens its own ExcelContext and disposes it before
 * returning, so no context is shared between requests. Export and upload use the same column order
 * (Name, family, Email, number), start at row 0 and have no header row.
 */
using ExcelWebApp.Context;
using ExcelWebApp.Entites;
using ExcelWebApp.Models;
using Microsoft.AspNetCore.Mvc;
using System.Diagnostics;

namespace ExcelWebApp.Controllers
{
    public class HomeController : Controller
    {
      public IActionResult Index()
        {
            return View();
        }



        public IActionResult Mydata()
        {
            using var context = new ExcelContext();
            // ToList runs the query before the using declaration disposes the context, so the view
            // gets an in-memory list.
            var Data = context.Users.ToList();
            return View(Data);

        }

        public IActionResult ExportExcel()
        {
            using var Context = new ExcelContext();
            var list = Context.Users.ToList();
            var fileName = "sample.xls";
            var ex_File = new ExcelLibrary.SpreadSheet.Workbook();
            var sheet = new ExcelLibrary.SpreadSheet.Worksheet("Table");
            // Row i holds user i; with three users only rows 0 to 2 are filled.
            for(int i = 0;i < list.Count; i++)
            {
                sheet.Cells[i, 0] = new ExcelLibrary.SpreadSheet.Cell(list[i].Name);
                sheet.Cells[i, 1] = new ExcelLibrary.SpreadSheet.Cell(list[i].family);
                sheet.Cells[i, 2] = new ExcelLibrary.SpreadSheet.Cell(list[i].Email);
                sheet.Cells[i, 3] = new ExcelLibrary.SpreadSheet.Cell(list[i].number);
            }
            ex_File.Worksheets.Add(sheet);
            var stream = new MemoryStream();
            ex_File.Save(stream);
         // ToArray copies the whole buffer whatever the stream position is after Save.
         return File(stream.ToArray(), "application/vnd.ms-excel", fileName);

        }


        [HttpPost]
        public IActionResult UploadExcel(IFormFile file)
        {
            if (file is null) return BadRequest();
            var workbook = ExcelLibrary.SpreadSheet.Workbook.Load(file.OpenReadStream());
            var sheet = workbook.Worksheets[0];
            using var context = new ExcelContext();
            // LastRowIndex is inclusive, so the first row is read as data; every row becomes a new
            // User and is not checked for duplicates.
            for(int i = 0; i <= sheet.Cells.LastRowIndex;i++)
            {
                var row = sheet.Cells.GetRow(i);
                var User = new User();
                User.Name = row.GetCell(0).StringValue;
                User.family = row.GetCell(1).StringValue;
                User.Email = row.GetCell(2).StringValue;
                User.number = row.GetCell(3).StringValue;

                context.Users.Add(User);
            }
            // A single SaveChanges after the loop inserts all the read rows in one call.
            context.SaveChanges();


            return View();
        }
        public IActionResult Privacy()
        {
            return View();
        }

        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            // Uses the current Activity id and falls back to the request's TraceIdentifier.
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
