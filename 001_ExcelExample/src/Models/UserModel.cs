/*
 * Holds one user's four text fields, each nullable and settable.
 */
namespace ExcelExample.Models;

public class UserModel
{
    public string? Name { get; set; }
    public string? Family { get; set; }
    public string? Email { get; set; }
    public string? Number { get; set; }
}
