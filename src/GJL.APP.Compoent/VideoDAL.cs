/*
 * Builds an Aliyun video-on-demand client for the fixed cn-shanghai region from the given access
 * key pair.
 */
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Profile;

namespace GJL.APP.Compoent
{
    /// <summary>
    /// 阿里云视频点播
    /// </summary>
    public partial class VideoDAL
    {
        /// <summary>点播客户端（华东2 上海）</summary>
        public static DefaultAcsClient InitVodClient(string accessKeyId, string accessKeySecret)
        {
            return new DefaultAcsClient(DefaultProfile.GetProfile("cn-shanghai", accessKeyId, accessKeySecret));
        }
    }
}
