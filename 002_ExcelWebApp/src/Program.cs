/*
 * Starts an MVC app on the default route, showing /Home/Error outside Development and creating the
 * ExcelContext database before serving requests.
 */
using ExcelWebApp.Context;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();

var app = builder.Build();
if (!app.Environment.IsDevelopment())
    app.UseExceptionHandler("/Home/Error");

using (var context = new ExcelContext())
    context.Database.EnsureCreated();

app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");
app.Run();
