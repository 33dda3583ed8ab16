/*
 * Carries one image through migration: its id, original name, extension and bytes, plus the save
 * result and any error message.
 */
using System;

namespace Lansazo.AlphaBook.Models.SharepointMigration
{
    public class ImageSharepointMigrate
    {
        public Guid ImagemId { get; set; }
        public string ImagemOriginalNome { get; set; }
        public string ImagemExtensao { get; set; }
        public byte[] imageBytes { get; set; }
        public bool saveResult { get; set; }
        public string errorMessage { get; set; }
    }
}
