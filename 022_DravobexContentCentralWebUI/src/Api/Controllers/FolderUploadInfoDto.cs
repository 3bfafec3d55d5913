/*
 * Reports whether a folder accepts uploads, its default doc type id and name, and whether that
 * type has required fields.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class FolderUploadInfoDto
    {
        public bool CanUpload { get; set; }
        public string DefaultDocTypeId { get; set; }
        public string DefaultDocTypeName { get; set; }
        public bool HasRequiredFields { get; set; }
    }
}
