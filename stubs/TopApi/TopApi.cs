// Stand-in for Taobao's open platform SDK (Top.Api), which no package registry serves: just what the
// program calls. It really posts each call, signed with the app secret, to the server URL it is given
// (the setting TApi) and hands back the reply's text as Body.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Top.Api.Util;

namespace Top.Api
{
    /// <summary>
    /// Only Body is ever set in this stub. The SDK's responses also parse the reply into typed
    /// properties, including error fields such as ErrCode, SubErrMsg and IsError, which stay unset
    /// here.
    /// </summary>
    public abstract class TopResponse
    {
        /// <summary>
        /// the text of the server's reply.
        /// </summary>
        public string Body { get; set; }
    }

    public interface ITopRequest<T> where T : TopResponse
    {
        string GetApiName();
        IDictionary<string, string> GetParameters();
    }

    /// <summary>
    /// A request's api name comes from its class name (TradesSoldGetRequest: taobao.trades.sold.get) and its
    /// parameters from its properties that are set (StartCreated: start_created).
    /// </summary>
    public abstract class TopRequest<T> : ITopRequest<T> where T : TopResponse
    {
        static string[] Words(string name)
        {
            return Regex.Matches(name, "[A-Z][a-z0-9]*").Cast<Match>().Select(m => m.Value.ToLower()).ToArray();
        }

        public string GetApiName()
        {
            return "taobao." + string.Join(".", Words(GetType().Name.Replace("Request", "")));
        }

        public IDictionary<string, string> GetParameters()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (PropertyInfo p in GetType().GetProperties())
            {
                object value = p.GetValue(this);
                if (value is DateTime)
                    value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                else if (value is bool)
                    value = value.ToString().ToLower();
                if (value != null)
                    parameters.Add(string.Join("_", Words(p.Name)), value.ToString());
            }
            return parameters;
        }
    }

    public interface ITopClient
    {
        T Execute<T>(ITopRequest<T> request, string session) where T : TopResponse, new();
    }

    public class DefaultTopClient : ITopClient
    {
        private readonly string serverUrl, appKey, appSecret;

        public DefaultTopClient(string serverUrl, string appKey, string appSecret)
        {
            this.serverUrl = serverUrl;
            this.appKey = appKey;
            this.appSecret = appSecret;
        }

        public T Execute<T>(ITopRequest<T> request, string session) where T : TopResponse, new()
        {
            IDictionary<string, string> parameters = request.GetParameters();
            parameters["method"] = request.GetApiName();
            parameters["app_key"] = appKey;
            parameters["session"] = session;
            parameters["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            parameters["format"] = "xml";
            parameters["v"] = "2.0";
            parameters["sign_method"] = "md5";
            parameters["sign"] = TopUtils.SignTopRequest(parameters, appSecret);
            string form = string.Join("&", parameters.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value ?? "")));
            using (WebClient client = new WebClient() { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded;charset=utf-8";
                return new T() { Body = client.UploadString(serverUrl, form) };
            }
        }
    }
}

namespace Top.Api.Util
{
    public static class TopUtils
    {
        /// <summary>
        /// md5 of the secret, the parameters sorted by name each as name and value, and the secret again; upper-case hex.
        /// </summary>
        public static string SignTopRequest(IDictionary<string, string> parameters, string secret)
        {
            StringBuilder text = new StringBuilder(secret);
            foreach (KeyValuePair<string, string> p in parameters.Where(p => p.Key != "sign" && !string.IsNullOrEmpty(p.Value)).OrderBy(p => p.Key, StringComparer.Ordinal))
                text.Append(p.Key).Append(p.Value);
            text.Append(secret);
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString())).Select(b => b.ToString("X2")));
        }
    }
}

namespace Top.Api.Response
{
    public class TradesSoldGetResponse : TopResponse { }
    public class LogisticsDummySendResponse : TopResponse { }
    public class LogisticsOfflineSendResponse : TopResponse { }
    public class TradeFullinfoGetResponse : TopResponse { }
    public class TraderateAddResponse : TopResponse { }
}

namespace Top.Api.Request
{
    using Top.Api.Response;

    public class TradesSoldGetRequest : TopRequest<TradesSoldGetResponse>
    {
        public string Fields { get; set; }
        public DateTime? StartCreated { get; set; }
        public DateTime? EndCreated { get; set; }
        public string Status { get; set; }
        public string RateStatus { get; set; }
        public long? PageNo { get; set; }
        public long? PageSize { get; set; }
        public bool? UseHasNext { get; set; }
    }

    public class LogisticsDummySendRequest : TopRequest<LogisticsDummySendResponse>
    {
        public long? Tid { get; set; }
    }

    public class LogisticsOfflineSendRequest : TopRequest<LogisticsOfflineSendResponse>
    {
        public long? Tid { get; set; }
        public string OutSid { get; set; }
        public string CompanyCode { get; set; }
    }

    public class TradeFullinfoGetRequest : TopRequest<TradeFullinfoGetResponse>
    {
        public string Fields { get; set; }
        public long? Tid { get; set; }
    }

    public class TraderateAddRequest : TopRequest<TraderateAddResponse>
    {
        public long? Tid { get; set; }
        public string Result { get; set; }
        public string Role { get; set; }
        public string Content { get; set; }
    }
}
