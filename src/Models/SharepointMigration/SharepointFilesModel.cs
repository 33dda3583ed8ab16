/*
 * Describes one file for migration: its column index, id, name, reference, table, extension and
 * whether it has been migrated.
 */
namespace Lansazo.AlphaBook.Models.SharepointMigration
{
    public class SharepointFilesModel
    {
        public int ColIndex { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public string Reference { get; set; }
        public string Tabela { get; set; }
        public string Extensao { get; set; }
        public bool Migrado { get; set; }
    }

}
