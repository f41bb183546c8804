/*
 * Small generic holders for a total with rows, a kind with list and detail, and a url with detail;
 * each constructor only stores its arguments, and the public setters let callers replace them
 * later.
 */
namespace Microsoft.Net.Helper
{
    /// <summary>总数与列表</summary>
    public class TotalRows<T1, T2>
    {
        public TotalRows(T1 total, T2 rows)
        {
            this.total = total;
            this.rows = rows;
        }

        public T1 total { get; set; }
        public T2 rows { get; set; }
    }

    /// <summary>类别、列表与详情</summary>
    public class KindListDetail<T1, T2, T3>
    {
        public KindListDetail(T1 kind, T2 list, T3 detail)
        {
            this.kind = kind;
            this.list = list;
            this.detail = detail;
        }

        public T1 kind { get; set; }
        public T2 list { get; set; }
        public T3 detail { get; set; }
    }

    /// <summary>图片地址与详情</summary>
    public class UrlDetail<T1, T2>
    {
        public UrlDetail(T1 url, T2 detail)
        {
            this.url = url;
            this.detail = detail;
        }

        public T1 url { get; set; }
        public T2 detail { get; set; }
    }
}
