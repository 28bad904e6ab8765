namespace Ozeki
{
    /// <summary>
    /// File representation used in UploadFiles() methods
    /// </summary>
    public class OzHttpClientFileToUpload
    {
        /// <summary>
        /// Field name in WWWForm
        /// multiple files have to be in separated WWWFormSection with the same name 
        /// </summary>
        public string Name;

        /// <summary>
        /// Filename exported to server 
        /// </summary>
        public string Filename;

        /// <summary>
        /// Media type of attachment
        /// application/octet-stream is a safe option for general file
        /// </summary>
        public string ContentType;
        
        /// <summary>
        /// Full path on file system to file to attach
        /// </summary>
        public string FullPath;
        
        /// <summary>
        /// The content type defaults to application/octet-stream. Name, Filename and FullPath stay
        /// null until the caller sets them.
        /// </summary>
        public OzHttpClientFileToUpload()
        {
            ContentType = "application/octet-stream";
        }
    }

}
