// Stand-in for the Aliyun VOD .NET SDK (Aliyun.Acs.vod.Model.V20170321), written for this project; not the vendor's code.
// Requests and responses the web app uses; videos are kept in videos.json beside this file (git-ignored),
// so that a later process (the site after the tests, or after a restart) still finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Exceptions;
using Aliyun.Acs.Core.Profile;

namespace Aliyun.Acs.vod.Model.V20170321
{
    internal sealed class StoredVideo
    {
        public string VideoId, Title, FileName, TemplateGroupId, Status, UploadAddress;
        public long? CateId;
        public DateTime CreationTime;
    }

    /// <summary>
    /// Unlike Aliyun VOD, which keeps videos on its service, this stub keeps them in one local JSON
    /// file keyed by video ID, reread on every lookup and rewritten whole on each Add.
    /// </summary>
    internal static class VodStore
    {
        private static readonly object Lock = new object();
        private static readonly string StoreFile = FindStoreFile();

        // stubs/Aliyun.Acs/videos.json, found upwards from the running program (src/ or the tests' bin/)
        private static string FindStoreFile()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string folder = Path.Combine(dir.FullName, "stubs", "Aliyun.Acs");
                if (Directory.Exists(folder)) return Path.Combine(folder, "videos.json");
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "videos.json");
        }

        private static Dictionary<string, StoredVideo> Load()
        {
            return File.Exists(StoreFile)
                ? new JavaScriptSerializer().Deserialize<Dictionary<string, StoredVideo>>(File.ReadAllText(StoreFile))
                : new Dictionary<string, StoredVideo>();
        }

        public static void Add(StoredVideo video)
        {
            lock (Lock)
            {
                Dictionary<string, StoredVideo> videos = Load();
                videos[video.VideoId] = video;
                File.WriteAllText(StoreFile, new JavaScriptSerializer().Serialize(videos));
            }
        }

        public static StoredVideo Find(string videoId)
        {
            StoredVideo video;
            lock (Lock)
            {
                if (string.IsNullOrEmpty(videoId) || !Load().TryGetValue(videoId, out video))
                    throw new ServerException("InvalidVideo.NotFound", "The video does not exist: " + videoId);
            }
            return video;
        }

        // Base64 of the UTF-8 JSON of the given fields.
        public static string Encode(Dictionary<string, object> fields)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(fields)));
        }

        /// <summary>
        /// Unlike the real service, whose upload credentials are issued for its storage, these keys
        /// are random GUID text made up on the spot.
        /// </summary>
        public static string NewUploadAuth()
        {
            return Encode(new Dictionary<string, object> {
                { "AccessKeyId", "STS." + Guid.NewGuid().ToString("N").Substring(0, 16) },
                { "AccessKeySecret", Guid.NewGuid().ToString("N") },
                { "Expiration", DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ssZ") } });
        }
    }

    public class CreateUploadVideoRequest : AcsRequest<CreateUploadVideoResponse>
    {
        public CreateUploadVideoRequest() : base("CreateUploadVideo") { }
        public string Title { get; set; }
        public string FileName { get; set; }
        public long? CateId { get; set; }
        public string TemplateGroupId { get; set; }

        internal override CreateUploadVideoResponse Answer(DefaultProfile profile)
        {
            if (string.IsNullOrEmpty(Title)) throw new ServerException("MissingTitle", "Title is mandatory.");
            if (string.IsNullOrEmpty(FileName)) throw new ServerException("MissingFileName", "FileName is mandatory.");
            // Status is set to Uploading and nothing here changes it, whereas real VOD moves a
            // video on once its file is uploaded and processed.
            var v = new StoredVideo { VideoId = Guid.NewGuid().ToString("N"), Title = Title, FileName = FileName,
                CateId = CateId, TemplateGroupId = TemplateGroupId, Status = "Uploading", CreationTime = DateTime.UtcNow };
            v.UploadAddress = VodStore.Encode(new Dictionary<string, object> {
                { "Endpoint", "https://oss-" + (profile.RegionId ?? "cn-shanghai") + ".aliyuncs.com" },
                { "Bucket", "vod-standin" },
                { "FileName", "sv/" + v.VideoId + "/" + FileName } });
            VodStore.Add(v);
            return new CreateUploadVideoResponse { VideoId = v.VideoId, UploadAddress = v.UploadAddress, UploadAuth = VodStore.NewUploadAuth() };
        }
    }

    public class CreateUploadVideoResponse : AcsResponse
    {
        public string VideoId { get; set; }
        public string UploadAddress { get; set; }
        public string UploadAuth { get; set; }
    }

    public class RefreshUploadVideoRequest : AcsRequest<RefreshUploadVideoResponse>
    {
        public RefreshUploadVideoRequest() : base("RefreshUploadVideo") { }
        public string VideoId { get; set; }

        internal override RefreshUploadVideoResponse Answer(DefaultProfile profile)
        {
            StoredVideo v = VodStore.Find(VideoId);
            return new RefreshUploadVideoResponse { VideoId = v.VideoId, UploadAddress = v.UploadAddress, UploadAuth = VodStore.NewUploadAuth() };
        }
    }

    public class RefreshUploadVideoResponse : AcsResponse
    {
        public string VideoId { get; set; }
        public string UploadAddress { get; set; }
        public string UploadAuth { get; set; }
    }

    public class GetVideoInfoRequest : AcsRequest<GetVideoInfoResponse>
    {
        public GetVideoInfoRequest() : base("GetVideoInfo") { }
        public string VideoId { get; set; }

        internal override GetVideoInfoResponse Answer(DefaultProfile profile)
        {
            StoredVideo v = VodStore.Find(VideoId);
            return new GetVideoInfoResponse { Video = new GetVideoInfoResponse.GetVideoInfo_Video {
                VideoId = v.VideoId, Title = v.Title, Status = v.Status, CateId = v.CateId,
                TemplateGroupId = v.TemplateGroupId, CreationTime = v.CreationTime.ToString("yyyy-MM-ddTHH:mm:ssZ") } };
        }
    }

    public class GetVideoInfoResponse : AcsResponse
    {
        public GetVideoInfo_Video Video { get; set; }

        // Nested, so that it does not clash with the app's own `Video` model.
        public class GetVideoInfo_Video
        {
            public string VideoId { get; set; }
            public string Title { get; set; }
            public string Status { get; set; }
            public long? CateId { get; set; }
            public string TemplateGroupId { get; set; }
            public string CreationTime { get; set; }
        }
    }

    public class GetVideoPlayAuthRequest : AcsRequest<GetVideoPlayAuthResponse>
    {
        public GetVideoPlayAuthRequest() : base("GetVideoPlayAuth") { }
        public string VideoId { get; set; }

        internal override GetVideoPlayAuthResponse Answer(DefaultProfile profile)
        {
            StoredVideo v = VodStore.Find(VideoId);
            string playAuth = VodStore.Encode(new Dictionary<string, object> {
                { "VideoId", v.VideoId },
                { "ExpireTime", DateTime.UtcNow.AddSeconds(100).ToString("yyyy-MM-ddTHH:mm:ssZ") } });
            return new GetVideoPlayAuthResponse { PlayAuth = playAuth, VideoMeta = new GetVideoPlayAuthResponse.GetVideoPlayAuth_VideoMeta {
                VideoId = v.VideoId, Title = v.Title, Status = v.Status } };
        }
    }

    public class GetVideoPlayAuthResponse : AcsResponse
    {
        public string PlayAuth { get; set; }
        public GetVideoPlayAuth_VideoMeta VideoMeta { get; set; }

        public class GetVideoPlayAuth_VideoMeta
        {
            public string VideoId { get; set; }
            public string Title { get; set; }
            public string Status { get; set; }
        }
    }
}
