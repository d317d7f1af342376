using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Xml.Linq;
using PRIDEZO.Common;
using PRIDEZO.Entity;

namespace NorsaTor.Base
{
    /// <summary>
    /// Paipai's open API at the base URL of the setting PaipaiApi, one path per call; the seller is the account's uin.
    /// </summary>
    public class PaipaiApi
    {
        public XDocument SellerSearchDealList(Account account, IDictionary<string, string> parameters)
        {
            return Call("sellerSearchDealList", account, parameters);
        }

        public XDocument SellerConsignDealItem(Account account, IDictionary<string, string> parameters)
        {
            return Call("sellerConsignDealItem", account, parameters);
        }

        // the reply as xml, null when the server can't be reached.
        private XDocument Call(string path, Account account, IDictionary<string, string> parameters)
        {
            NameValueCollection values = new NameValueCollection() { { "uin", account.AccountName } };
            foreach (KeyValuePair<string, string> p in parameters)
                values.Add(p.Key, p.Value);
            try
            {
                using (WebClient client = new WebClient())
                {
                    return XDocument.Parse(Encoding.UTF8.GetString(client.UploadValues(Config.GetConfig("PaipaiApi").TrimEnd('/') + "/" + path, values)));
                }
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
