/*
 * Helpers for controllers: wrap a code, message and payload in returnResultForAndroid, replace
 * null strings with empty ones, copy same-named properties between models, and keep the login
 * entity in Session, where storeLoginInfo and getLoginInfo must use the same name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using ApiModel;

namespace Microsoft.Net.Helper
{
    /// <summary>
    /// 公司自用的接口帮助类：统一返回结构、空值处理、登录信息的保存与读取
    /// </summary>
    public class PlatformApi
    {
        public enum PlantFormType
        {
            电脑版 = 1,
            手机版 = 2
        }

        /// <summary>
        /// The message is optional here and comes last, unlike getReturnDataInfo.
        /// </summary>
        public static returnResultForAndroid<int, string, object> getReturnData(int code, object data, string info = "")
        {
            return new returnResultForAndroid<int, string, object>(code, info, data);
        }

        public static returnResultForAndroid<int, string, object> getReturnDataInfo(int code, string info, object data)
        {
            return new returnResultForAndroid<int, string, object>(code, info, data);
        }

        /// <summary>把 null 的字符串属性置为空串</summary>
        public static T ConvertNullToEmpty<T>(T model)
        {
            if (model == null) return model;
            foreach (PropertyInfo p in model.GetType().GetProperties())
            {
                // Indexers are skipped because GetValue with no index arguments would throw on
                // them; only writable string properties that are null change, so "" and other text
                // stay as they are.
                if (p.PropertyType == typeof(string) && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetValue(model, null) == null)
                {
                    p.SetValue(model, "", null);
                }
            }
            return model;
        }

        public static IList<T> ConvertNullToEmptyInList<T>(IList<T> list)
        {
            if (list == null) return list;
            foreach (T item in list)
            {
                ConvertNullToEmpty(item);
            }
            return list;
        }

        /// <summary>按同名属性把 S 复制为 T</summary>
        public static T ConvertModelToModel<T, S>(S source) where T : new()
        {
            T target = new T();
            // A null source still yields a new, empty T rather than null.
            if (source == null) return target;
            foreach (PropertyInfo p in typeof(S).GetProperties())
            {
                PropertyInfo t = typeof(T).GetProperty(p.Name);
                // Copies only where the target has the same name, matched with case, and a type
                // that accepts the source's, so an int never goes into a string property.
                if (t != null && t.CanWrite && t.PropertyType.IsAssignableFrom(p.PropertyType))
                {
                    t.SetValue(target, p.GetValue(source, null), null);
                }
            }
            return target;
        }

        /// <summary>登录信息存入 Session（kind 为平台，见 PlantFormType）</summary>
        public static void storeLoginInfo<T>(int kind, T entity, HttpResponseBase response, HttpSessionStateBase session, string name)
        {
            session[name] = entity;
        }

        /// <summary>读取登录信息；没有时为空实体（调用方据 EmplName 为空判断身份失效）</summary>
        public static T getLoginInfo<T>(HttpRequestBase request, HttpSessionStateBase session, string name) where T : new()
        {
            // A missing, null or wrongly typed entry yields a new T, never null.
            return session != null && session[name] is T ? (T)session[name] : new T();
        }
    }
}
