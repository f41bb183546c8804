/*
 * These are generic holders for results sent to the phone client. returnResultForAndroid carries a
 * code, an info value and a data payload. CheckResult pairs a result with a url. ChangeFace holds
 * isaudio, audiourl and num. Each constructor only copies its arguments into settable properties,
 * so any of them may be null or default, and the caller picks all three type arguments.
 */
namespace ApiModel
{
    /// <summary>
    /// 返回给手机端的统一结构：code、info、data
    /// </summary>
    public class returnResultForAndroid<TCode, TInfo, TData>
    {
        public returnResultForAndroid(TCode code, TInfo info, TData data)
        {
            this.code = code;
            this.info = info;
            this.data = data;
        }

        public TCode code { get; set; }
        public TInfo info { get; set; }
        public TData data { get; set; }
    }

    public class CheckResult<T1, T2>
    {
        public CheckResult(T1 result, T2 url)
        {
            this.result = result;
            this.url = url;
        }

        public T1 result { get; set; }
        public T2 url { get; set; }
    }

    public class ChangeFace<T1, T2, T3>
    {
        public ChangeFace(T1 isaudio, T2 audiourl, T3 num)
        {
            this.isaudio = isaudio;
            this.audiourl = audiourl;
            this.num = num;
        }

        public T1 isaudio { get; set; }
        public T2 audiourl { get; set; }
        public T3 num { get; set; }
    }
}
