/*
 * Video data held as six strings, with no checks on status values or auth formats.
 */
namespace GJL.APP.Domain
{
    /// <summary>
    /// 视频：RequestId 为视频 ID，另有上传地址与凭证、状态、标题、播放凭证
    /// </summary>
    public class Video
    {
        public string RequestId { get; set; }
        public string UploadAddress { get; set; }
        public string UploadAuth { get; set; }
        public string Status { get; set; }
        public string Title { get; set; }
        public string PlayAuth { get; set; }
    }
}
