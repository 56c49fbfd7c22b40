namespace common
{
    /// <summary>
    /// Upload state of a scanned parcel; the screens name the same three states in several ways.
    /// </summary>
    public enum UploadStateEnum
    {
        Wait = 0,
        NotUpload = 0,
        NoUpload = 0,
        Succeed = 1,
        success = 1,
        Success = 1,
        UploadSuccess = 1,
        上传成功 = 1,
        Failed = 2,
        Fail = 2,
        UploadFailed = 2,
        上传失败 = 2,
    }
}
