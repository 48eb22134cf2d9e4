/*
 * Entity Framework row linking a required key of at most three characters to a path.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MapEditor.Entity
{
    public class CellImage
    {
        [Key]
        public int Id { get; set; }

        [Required]
        [StringLength(3)]
        public String Key { get; set; }

        [Required]
        [StringLength(500)]
        public String Path { get; set; }
    }
}
