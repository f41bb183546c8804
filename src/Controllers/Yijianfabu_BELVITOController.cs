using System.Web;
using System.Web.Mvc;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using Microsoft.Net.Helper;
using System.Security.Cryptography;
using GJL.APP.Domain;
using GJL.APP.Compoent;
using ApiModel;


namespace EvneTix.Controllers
{
    /// <summary>
    /// Each action fills a model from the query arguments, posts it as JSON, and reads the reply
    /// synchronously. A normal finish always returns code 100 with the text "retString". Network
    /// and parse exceptions are not caught here and propagate out of the action.
    /// </summary>
    public class Yijianfabu_BELVITOController : Controller
    {
        #region 安居客
        /// <summary>
        /// 安居客
        /// </summary>
        /// <param name="broker_id"></param>
        /// <param name="comm_id"></param>
        /// <param name="userDefined"></param>
        /// <param name="trade_type"></param>
        /// <param name="area"></param>
        /// <param name="rooms"></param>
        /// <param name="price"></param>
        /// <param name="floor"></param>
        /// <param name="year"></param>
        /// <param name="fitment"></param>
        /// <param name="style"></param>
        /// <param name="exposure"></param>
        /// <param name="title"></param>
        /// <param name="description"></param>
        /// <param name="for_lease"></param>
        /// <param name="equipment"></param>
        /// <param name="houseCard"></param>
        /// <param name="rent_deposit_and_cycle"></param>
        /// <param name="share_rent"></param>
        /// <param name="stype"></param>
        /// <param name="shareType"></param>
        /// <param name="shareSex"></param>
        /// <param name="rentType"></param>
        /// <param name="propTags"></param>
        /// <returns></returns>
        public ActionResult Yijian_Add(string broker_id, //False string 经纪人账号 可以通过「经纪人管理接口」查询，如果开启统一账号那么可以为空
                                        string comm_id,//True string 楼盘ID 必填
                                        string userDefined,//False string 自定义字段 标示房源来源
                                        string trade_type,//True string 交易类型 1出售 2出租
                                        string area,//True string 物业面积 单位:平米
                                        string rooms,//True string 室厅卫 如2-2-1
                                        string price,//True string 价格 价格下限为0
                                        string floor,//True string 所在层
                                        string year,//False string 年代 
                                        string fitment,//False string 详见字段附表 1豪装 2精装 3中装 4简装 5毛坯
                                        string style,//False string 朝向 详见字段附表
                                        string exposure,//False string 详见字段附表
                                        string title,//True string 标题 标题长度大于等于5，小于等于50
                                        string description,//True string 描述 描述长度大于等于100，小于等于1000
                                        string for_lease,//False string 租赁方式 2整租 4合租 出租时必选
                                        string equipment,//False string 看房时间备注
                                        //出售房源增加字段
                                        string houseCard,//True string 详见字段附表
                                        string rent_deposit_and_cycle,//False string 详见字段附表
                                        string share_rent,//False string 合租租金，合租时必填

                                    //合租新加字段

                                       string stype,//False string 户型,1 主卧合租 2次卧合租 3隔断床位
                                       string shareType,//True string 登记方式,1中介 2房主
                                       string shareSex,//False string 招租性别
                                       string rentType,//False string

                                      string propTags//False string 合租房屋标签组合
    )
        {
            // Nothing goes over the wire until GetRequestStream is called below, so method and
            // content type must be set before that point.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://api.anjuke.com/1.0/rest/properties/add");
            request.Method = "POST";
            request.ContentType = "application/json";
            Anjuke_Model t = new Anjuke_Model();
            // Each null argument is replaced with "", so every field is serialized as text rather
            // than null.
            t.broker_id = broker_id == null ? "" : broker_id;
            t.comm_id = comm_id == null ? "" : comm_id;
            t.userDefined = userDefined == null ? "" : userDefined;
            t.trade_type = trade_type == null ? "" : trade_type;
            t.area = area == null ? "" : area;
            t.rooms = rooms == null ? "" : rooms;
            t.price = price == null ? "" : price;
            t.floor = floor == null ? "" : floor;
            t.year = year == null ? "" : year;
            t.fitment = fitment == null ? "" : fitment;
            t.style = style == null ? "" : style;
            t.exposure = exposure == null ? "" : exposure;
            t.title = title == null ? "" : title;
            t.description = description == null ? "" : description;
            t.for_lease = for_lease == null ? "" : for_lease;
            t.equipment = equipment == null ? "" : equipment;
            t.houseCard = houseCard == null ? "" : houseCard;
            t.rent_deposit_and_cycle = rent_deposit_and_cycle == null ? "" : rent_deposit_and_cycle;
            t.share_rent = share_rent == null ? "" : share_rent;


            t.stype = stype == null ? "" : stype;
            t.shareType = shareType == null ? "" : shareType;
            t.shareSex = shareSex == null ? "" : shareSex;
            t.rentType = rentType == null ? "" : rentType;
            t.propTags = propTags == null ? "" : propTags;

            // The payload is serialized from the model's runtime type, so only members that
            // serializer picks up are sent.
            string postData = getJsonByObject(t);
            // The body has to be written and the writer closed, which flushes it, before
            // GetResponse sends the request and waits for the reply.
            using (StreamWriter requestWriter = new StreamWriter(request.GetRequestStream()))
            {
                requestWriter.Write(postData);
                requestWriter.Close();
                requestWriter.Dispose();
            }

            string responseText;
            using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
            {
                // An absent or empty header falls back to UTF-8 for decoding the body.
                string ContentEncoding = webResponse.ContentEncoding;
                if (ContentEncoding == null || ContentEncoding.Length < 1)
                {
                    ContentEncoding = "UTF-8";
                }

                using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.GetEncoding(ContentEncoding)))
                {
                    responseText = reader.ReadToEnd();
                }
            }

            // JObject.Parse throws when the reply is not a JSON object. When the token path is
            // missing, SelectToken gives null and Convert.ToString turns that into "".
            JObject ja = JObject.Parse(responseText);
            // This text is written to the response before the JSON result runs, so the client
            // receives it followed by the JSON body.
            Response.Write(System.Convert.ToString(ja.SelectToken("message.mmmm")));

            return Json(PlatformApi.getReturnDataInfo(100, "retString", ""));
        }

        /// <summary>
        /// Serializes obj with DataContractJsonSerializer and returns the bytes decoded as UTF-8.
        /// For example, a model with one member a = "x" gives {"a":"x"}.
        /// </summary>
        private static string getJsonByObject(object obj)
        {
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(obj.GetType());
            MemoryStream MyStream = new MemoryStream();
            serializer.WriteObject(MyStream, obj);
            byte[] dataBytes = new byte[MyStream.Length];
            // WriteObject leaves the stream positioned at its end, so without this rewind Read
            // would copy nothing and return an empty string.
            MyStream.Position = 0;
            // The cast to int limits the payload to int.MaxValue bytes.
            MyStream.Read(dataBytes, 0, (int)MyStream.Length);
            return Encoding.UTF8.GetString(dataBytes);
        }
        #endregion



        #region  58同城
        /// <summary>
        /// 58同城
        /// </summary>
        /// <returns></returns>
        public ActionResult Yijian_58(string cate_id,//(必选) 发布华东区的房屋租房，类目ID是15
            string local_id,//（必选）  发布华东区的租房，城市ID是3101（上海），16（无锡），306（南京），375（苏州）
            string content,//(必选) 描述
            string pic,//(必选) 图片url地址，最少一张，最多5张。多个地址以逗号分开。
            string MinPrice,//(必选) 租金
            string huxingshi,//(必选) 整租：房屋户型（室）
            string huxingting,//(必选) 整租：房屋户型（厅）
            string huxingwei,    //(必选) 整租：房屋户型（卫）
            string jushishuru,    //(必选) 合租：居室输入
            string area,    //(必选) 整租： 面积
            string taoneimianji,    //(必选) 合租： 套内面积
            string xiaoqu,    //（必选) 详细地址
            string goblianxiren,    //(必选)  联系人
            string Floor,    //（必选) 楼层
            string dingceng,    //(必选) 顶层  或者地上层数
            string yijuhuaguanggao,//   是否允许绘画或安装广告牌。6 允许，7不允许，不写系统自动默认为不允许。
            string fangyuantese,    //(必选) 房源特色
            string peitaosheshi,    //(必选) 配套设施
            string chanquannianxian,//    产权年限
            string chanquan,//    产权性质
            string zonglouceng,//  (必选) 总楼层
            string type,    //(必选) 户型结构  1一间 2一室一厅  3两室一厅.........  11  11室以上
            string jianzhuniandai,//  (必选) 建筑年代
            string jianzhujiegou,    //(必选) 建筑结构1 板楼 2 塔楼
            string buildingera,//     建筑年代 选填
            string dizhi,//     中心点地址
            string ObjectType,//   对象类型 选填 住宅 公寓 别墅 平房 商铺 写字楼 仓库
            string FitType,//  装修情况选填 无 简装 中装 精装 豪装
            string Toward,//     朝向选填 朝东 朝东南 朝东北 朝西 朝西南 朝西北 朝南 朝北 南北向 无
            string picdesc1,//    第一张大图标题
            string pictag,//    第一张大图标签
            string bianhao,//     编号
            string yezhuxintai,//  业主心态
            string peitao,    //配套
            string fuwujieshao    //服务介绍
)
        {
            // This follows the same steps as Yijian_Add, with the body built from
            // _58TongchengModel. The endpoint string is shared with that action.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://api.anjuke.com/1.0/rest/properties/add");
            request.Method = "POST";
            request.ContentType = "application/json";
            // Null arguments become "" in the initializer, so no field is serialized as null.
            string postData = getJsonByObject(new _58TongchengModel()
            {
                cate_id = cate_id == null ? "" : cate_id,
                local_id = local_id == null ? "" : local_id,
                content = content == null ? "" : content,
                pic = pic == null ? "" : pic,
                MinPrice = MinPrice == null ? "" : MinPrice,
                huxingshi = huxingshi == null ? "" : huxingshi,
                huxingting = huxingting == null ? "" : huxingting,
                huxingwei = huxingwei == null ? "" : huxingwei,
                jushishuru = jushishuru == null ? "" : jushishuru,
                area = area == null ? "" : area,
                taoneimianji = taoneimianji == null ? "" : taoneimianji,
                xiaoqu = xiaoqu == null ? "" : xiaoqu,
                goblianxiren = goblianxiren == null ? "" : goblianxiren,
                Floor = Floor == null ? "" : Floor,
                zonglouceng = zonglouceng == null ? "" : zonglouceng,
                dingceng = dingceng == null ? "" : dingceng,
                yijuhuaguanggao = yijuhuaguanggao == null ? "" : yijuhuaguanggao,
                fangyuantese = fangyuantese == null ? "" : fangyuantese,
                peitaosheshi = peitaosheshi == null ? "" : peitaosheshi,
                chanquannianxian = chanquannianxian == null ? "" : chanquannianxian,
                chanquan = chanquan == null ? "" : chanquan,
                type = type == null ? "" : type,
                jianzhuniandai = jianzhuniandai == null ? "" : jianzhuniandai,
                jianzhujiegou = jianzhujiegou == null ? "" : jianzhujiegou,

                buildingera = buildingera == null ? "" : buildingera,
                dizhi = dizhi == null ? "" : dizhi,
                ObjectType = ObjectType == null ? "" : ObjectType,
                FitType = FitType == null ? "" : FitType,
                Toward = Toward == null ? "" : Toward,
                picdesc1 = picdesc1 == null ? "" : picdesc1,
                pictag = pictag == null ? "" : pictag,
                bianhao = bianhao == null ? "" : bianhao,
                yezhuxintai = yezhuxintai == null ? "" : yezhuxintai,
                peitao = peitao == null ? "" : peitao,
                fuwujieshao = fuwujieshao == null ? "" : fuwujieshao,

            });

            // The body must be fully written and flushed before GetResponse, which sends the
            // request.
            using (StreamWriter requestWriter = new StreamWriter(request.GetRequestStream()))
            {
                requestWriter.Write(postData);
                requestWriter.Close();
                requestWriter.Dispose();
            }

            string responseText;
            using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
            {
                // An absent or empty header falls back to UTF-8.
                string ContentEncoding = webResponse.ContentEncoding;
                if (ContentEncoding == null || ContentEncoding.Length < 1)
                {
                    ContentEncoding = "UTF-8";
                }

                using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.GetEncoding(ContentEncoding)))
                {
                    responseText = reader.ReadToEnd();
                }
            }

            // A reply that is not a JSON object throws here and is not caught. A missing token
            // path yields "".
            JObject ja = JObject.Parse(responseText);
            Response.Write(System.Convert.ToString(ja.SelectToken("message.mmmm")));

            return Json(PlatformApi.getReturnDataInfo(100, "retString", ""));
        }
        #endregion
    }
}
