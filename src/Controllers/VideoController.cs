/*
 * Serves JSON endpoints that hand out video-on-demand upload credentials, video status and play
 * credentials to an employee identified by a token. Each action checks SettingController.isStop,
 * turns the token into an Employee with tool.deSerializerModel, and then sends one request through
 * the client from VideoDAL.InitVodClient using the CommonTool key and secret. GetConfig links a
 * video to a house through Common, and RefreshConfig checks that link first. Every reply goes
 * through PlatformApi.getReturnDataInfo: code 200 on success, 300 with exception text on failure,
 * and 100 with a message when the switch or the token check fails.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Aliyun.Acs;
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Exceptions;
using Aliyun.Acs.Core.Profile;
using Aliyun.Acs.vod.Model.V20170321;
using GJL.APP.Compoent;
using GJL.APP.Domain;
using Microsoft.Net.Helper;
using Newtonsoft.Json;

namespace EvneTix.Controllers
{
    /// <summary>
    /// Holds no fields, so every action rebuilds its own VOD client and Employee.
    /// </summary>
    public class VideoController : Controller
    {
        /// <summary>
        /// 获取视图ID和上传凭证（供上传视频）
        /// </summary>
        /// <param name="token"></param>
        /// <param name="type">类型1:户型图2:封面3:门头照4:一般楼盘照5:房型照6:视频7:实景图</param>
        /// <param name="houseid">STRING</param>
        /// <returns></returns>
        public ActionResult GetConfig(string token, string type, string houseid)
        {
            // Collects exception text from any failing step; it stays empty on success, and that
            // alone picks code 200 over 300 below.
            string result = "";
            // 0 means go on, -1 means the token could not be deserialized, and -3 means the isStop
            // switch is set.
            int status = 0;
            Employee model = new Employee();
            // Only the value "0" lets the token be read; any other value gives -3 without touching
            // the token.
            if (SettingController.isStop == "0")
            {
                try
                {
                    //检查用户TOKEN是否失效
                    model = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    // Any exception from deserializing, whatever its type, is reported as bad
                    // login data.
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }
            if (status == 0)
            {
                // The Video object is returned even when a call fails, with the fields that were
                // never filled left at their defaults.
                Video model1 = new Video();
                try
                {
                    // A non-empty id from Common.CheckHasVideo for this house and the employee's
                    // data value picks the refresh branch; null or empty picks the create branch.
                    string vid = Common.CheckHasVideo(houseid, model.data);
                    //已经有videoid 调用刷新接口 否则调用上传上传接口
                    if (!string.IsNullOrEmpty(vid))
                    {
                        RefreshUploadVideoRequest request = new RefreshUploadVideoRequest();
                        try
                        {
                            request.Action = "RefreshUploadVideo";
                            request.VideoId = vid;
                            RefreshUploadVideoResponse queryResponse = VideoDAL.InitVodClient(CommonTool.vodkey, CommonTool.vodsecret).GetAcsResponse(request);
                            // RequestId carries the returned video id, not the SDK request id, so
                            // the client can pass it to the other actions.
                            model1.RequestId = queryResponse.VideoId;
                            model1.UploadAddress = queryResponse.UploadAddress;
                            model1.UploadAuth = queryResponse.UploadAuth;
                        }
                        catch (ServerException ex)
                        {
                            result = ex.ToString();
                        }
                        catch (ClientException ex)
                        {
                            result = ex.ToString();
                        }
                    }
                    else
                    {
                        // Category used when no type is given; a non-empty type replaces it
                        // through the CommonTool.vodtype lookup.
                        long? cateid = 1000014072L;
                        if (!string.IsNullOrEmpty(type))
                        {
                            string typeid = "";
                            // vodtype is read as comma-separated "type-id" pairs, and the first
                            // pair whose left part equals type wins. For example, with "1-11,6-66"
                            // and type "6", the second pair matches and typeid becomes "66".
                            foreach (string item in CommonTool.vodtype.Split(','))
                            {
                                if (item.Split('-')[0] == type)
                                {
                                    typeid = item.Split('-')[1];
                                    break;
                                }
                            }
                            // When no pair matches, typeid stays empty and long.Parse throws a
                            // FormatException, which the outer catch turns into a code 300 reply.
                            cateid = long.Parse(typeid);
                        }
                        CreateUploadVideoRequest request = new CreateUploadVideoRequest();
                        try
                        {
                            request.Action = "CreateUploadVideo";
                            request.Title = "this is a sample title";
                            request.FileName = "sample.mp4";
                            request.CateId = cateid;
                            request.TemplateGroupId = "YOUR_TEMPLATE_GROUP_ID";
                            CreateUploadVideoResponse queryResponse = VideoDAL.InitVodClient(CommonTool.vodkey, CommonTool.vodsecret).GetAcsResponse(request);
                            model1.RequestId = queryResponse.VideoId;
                            model1.UploadAddress = queryResponse.UploadAddress;
                            model1.UploadAuth = queryResponse.UploadAuth;
                            // The house is linked to the new video id only after the create call
                            // has returned, so an SDK exception leaves no link behind.
                            Common.AddViedo(houseid, model.data,model1.RequestId);
                        }
                        catch (ServerException ex)
                        {
                            result = ex.ToString();
                        }
                        catch (ClientException ex)
                        {
                            result = ex.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Catches what the inner ServerException and ClientException handlers let
                    // through, such as the parse failure above or a failing Common call.
                    result = e.ToString();
                }

                // For example, a ClientException fills result, so the reply carries code 300, the
                // exception text and a Video with empty fields.
                return Json(PlatformApi.getReturnDataInfo(string.IsNullOrEmpty(result) ? 200 : 300, result, model1));
            }
            else
            {
                // The last branch's message is chosen for any nonzero status other than -1 and -3.
                if (status == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", result));
                }
                else if (status == -3)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", result));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", result));
                }
            }
        }

        /// <summary>
        /// 刷新视频上传凭证
        /// </summary>
        /// <param name="token"></param>
        /// <param name="videoid"></param>
        /// <returns></returns>
        public ActionResult RefreshConfig(string token, string videoid)
        {
            string result = "";
            int status = 0;
            Employee model = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    //检查用户TOKEN是否失效
                    model = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }
            if (status == 0)
            {
                Video model1 = new Video();
                RefreshUploadVideoRequest request = new RefreshUploadVideoRequest();
                // Refuses to refresh unless Common.IsHouseVideo accepts this video id for the
                // employee's data value, and answers 300 before any SDK call is made.
                if (!Common.IsHouseVideo(videoid, model.data))
                {
                    return Json(PlatformApi.getReturnDataInfo(300, "视频不存在", model1));
                }
                // Only ServerException and ClientException are caught here, because this action
                // has no outer catch.
                try
                {
                    request.Action = "RefreshUploadVideo";
                    request.VideoId = videoid;
                    RefreshUploadVideoResponse queryResponse = VideoDAL.InitVodClient(CommonTool.vodkey, CommonTool.vodsecret).GetAcsResponse(request);
                    model1.RequestId = queryResponse.VideoId;
                    model1.UploadAddress = queryResponse.UploadAddress;
                    model1.UploadAuth = queryResponse.UploadAuth;
                }
                catch (ServerException ex)
                {
                    result = ex.ToString();
                }
                catch (ClientException ex)
                {
                    result = ex.ToString();
                }

                return Json(PlatformApi.getReturnDataInfo(string.IsNullOrEmpty(result) ? 200 : 300, result, model1));
            }
            else
            {
                if (status == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", result));
                }
                else if (status == -3)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", result));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", result));
                }
            }
        }

        /// <summary>
        /// 获取视频基础信息
        /// </summary>
        /// <param name="token"></param>
        /// <param name="videoid"></param>
        /// <returns></returns>
        public ActionResult GetVideoInfo(string token, string videoid)
        {
            string result = "";
            int status = 0;
            Employee model = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    //检查用户TOKEN是否失效
                    model = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }
            if (status == 0)
            {
                Video model1 = new Video();
                try
                {

                    GetVideoInfoRequest request = new GetVideoInfoRequest();
                    try
                    {
                        request.VideoId = videoid;
                        GetVideoInfoResponse queryResponse = VideoDAL.InitVodClient(CommonTool.vodkey, CommonTool.vodsecret).GetAcsResponse(request);
                        // The response's Video object supplies both the id and the status; an
                        // exception while reading them falls to the outer catch.
                        model1.RequestId = queryResponse.Video.VideoId;
                        model1.Status = queryResponse.Video.Status;
                    }
                    catch (ServerException ex)
                    {
                        result = ex.ToString();
                    }
                    catch (ClientException ex)
                    {
                        result = ex.ToString();
                    }
                }
                catch (Exception e)
                {
                    result = e.ToString();
                }

                return Json(PlatformApi.getReturnDataInfo(string.IsNullOrEmpty(result) ? 200 : 300, result, model1));
            }
            else
            {
                if (status == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", result));
                }
                else if (status == -3)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", result));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", result));
                }
            }
        }

        /// <summary>
        /// 获取视频播放凭证
        /// </summary>
        /// <param name="token"></param>
        /// <param name="videoid"></param>
        /// <returns></returns>
        public ActionResult GetPlayAuth(string token, string videoid)
        {
            string result = "";
            int status = 0;
            Employee model = new Employee();
            if (SettingController.isStop == "0")
            {
                try
                {
                    //检查用户TOKEN是否失效
                    model = tool.deSerializerModel(token);
                }
                catch (Exception)
                {
                    status = -1;
                }
            }
            else
            {
                status = -3;
            }
            if (status == 0)
            {
                Video model1 = new Video();
                try
                {

                    GetVideoPlayAuthRequest request = new GetVideoPlayAuthRequest();
                    try
                    {
                        request.VideoId = videoid;
                        GetVideoPlayAuthResponse queryResponse = VideoDAL.InitVodClient(CommonTool.vodkey, CommonTool.vodsecret).GetAcsResponse(request);
                        // The id and title come from VideoMeta, and the play credential comes from
                        // the response itself.
                        model1.RequestId = queryResponse.VideoMeta.VideoId;
                        model1.Title = queryResponse.VideoMeta.Title;
                        model1.PlayAuth = queryResponse.PlayAuth;
                    }
                    catch (ServerException ex)
                    {
                        result = ex.ToString();
                    }
                    catch (ClientException ex)
                    {
                        result = ex.ToString();
                    }
                }
                catch (Exception e)
                {
                    result = e.ToString();
                }

                return Json(PlatformApi.getReturnDataInfo(string.IsNullOrEmpty(result) ? 200 : 300, result, model1));
            }
            else
            {
                if (status == -1)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "登录数据有误", result));
                }
                else if (status == -3)
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "系统升级中，请稍后重试", result));
                }
                else
                {
                    return Json(PlatformApi.getReturnDataInfo(100, "身份验证失效", result));
                }
            }
        }
    }
}
