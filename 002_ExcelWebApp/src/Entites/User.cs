/*
 * Entity for a stored user; Id is the key, and the four text fields are required and limited to 50
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace ExcelWebApp.Entites
{
    public class User
    {
        [Key]
        public int Id { get; set; }
        [Required, MaxLength(50)]
        public string Name { get; set; }
        [Required, MaxLength(50)]
        public string family { get; set; }
        [Required, MaxLength(50)]

        public string Email{  get; set; }
        [Required, MaxLength(50)]

        public string number { get; set; }

    }
}
