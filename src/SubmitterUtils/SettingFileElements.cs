/*
 * Two string properties, a URL and a package file path, null until assigned.
 */
namespace CalsaVex.SubmitterUtils
{
    public class SettingFileElements
    {
        public string GDHurl { get; set; } = null;
        public string PackageFilePath { get; set; } = null;
    }
}
